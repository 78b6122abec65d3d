/*
 * Splits an Excel range into consecutive blocks of rows and hands each block out as its own Range.
 * Setting Range stores the row count and resets the block size to the whole range. The
 * RowsPerBlock setter then clamps the size and recomputes Count, and the 1-based indexer uses both
 * values to place and size a block.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// This class used for getting splitted subranges from a single range
    /// by specific rows
    /// </summary>
    [ComVisible(false)]
    public sealed class adxExcelRowBlocks
    {
        private Microsoft.Office.Interop.Excel.Range range;
        private int rangeRowsCount;
        private int rowsPerBlock;

        public readonly int LowerBound = 1;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public adxExcelRowBlocks(Microsoft.Office.Interop.Excel.Range range, int rowsPerBlock)
        {
            // Range must be assigned first, because the RowsPerBlock setter clamps against the row
            // count that the Range setter stores.
            Range = range;
            RowsPerBlock = rowsPerBlock;
        }

        /// <summary>
        /// BlocksCount / this[upperBound].RowsBlockCount 
        /// Range.Rows.Count / RowsPerBlock
        /// </summary>
        public int Count { get; private set; }

        public Microsoft.Office.Interop.Excel.Range Range
        {
            get { return range; }
            set { 
                range = value; 
                rangeRowsCount = adxRangeUtils.RowsCount(Range);
                // Resets to one block spanning all rows, so Count matches the new range until
                // another block size is set.
                RowsPerBlock = rangeRowsCount;
            }
        }

        public Microsoft.Office.Interop.Excel.Range this[int index]
        {
            get
            {
                if ((index < LowerBound) || (index > UpperBound))
                    throw new EAdxExcelUtilsException(string.Format("Index {0} is out of bounds", index),
                                                      EAdxExcelUtilsException.ERRNO_IndexIsOutOfBounds);

                Microsoft.Office.Interop.Excel.Range rgT = null;
                Microsoft.Office.Interop.Excel.Range rgRows = null;
                try
                {

                    // With 10 rows and 4 per block, Count is 3; block 3 starts at row (3-1)*4+1 =
                    // 9 and gets only 10 % 4 = 2 rows.
                    int rowsCnt = RowsPerBlock;
                    if (index == UpperBound && rangeRowsCount % RowsPerBlock > 0)
                        rowsCnt = rangeRowsCount % RowsPerBlock;

                    rgRows = Range.Rows;
                    rgT = (Microsoft.Office.Interop.Excel.Range)rgRows[(((index - 1) * RowsPerBlock) + 1), System.Type.Missing];

                    // The resized range goes to the caller, who owns it; only the intermediate row
                    // objects are released below.
                    return rgT.Resize[rowsCnt, System.Type.Missing];
                }
                finally
                {
                    if (rgT != null)
                        Common.adxUtils.ReleaseComObject(rgT);
                    rgT = null;

                    if (rgRows != null)
                        Common.adxUtils.ReleaseComObject(rgRows);
                    rgRows = null;
                }
            }
        }


        public int RowsPerBlock
        {
            get
            {
                return rowsPerBlock;
            }
            private set
            {
                // Requests larger than the row count are cut down to it.
                if (value > rangeRowsCount)
                    rowsPerBlock = rangeRowsCount;
                else
                    rowsPerBlock = value;

                // Count is the ceiling of rows divided by block size: a partial last block adds
                // one.
                Count = rangeRowsCount / rowsPerBlock;
                if ((rangeRowsCount % rowsPerBlock) > 0)
                    Count++;
            }
        }

        /// <summary>
        /// Same as Count property
        /// </summary>
        public int UpperBound { get {
            return Count;
        } }
    }
}
