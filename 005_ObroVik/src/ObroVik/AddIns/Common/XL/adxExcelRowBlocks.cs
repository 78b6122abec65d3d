using System;
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.Addins.Common.XL;

namespace ObroVik.Addins.Common.XL
{
    /// <summary>
    /// This class allows you to split an Excel range into a number of blocks. 
    /// </summary>
    public sealed class adxExcelRowBlocks
    {
        private Excel.Range _Range;
        private int _RangeRowsCount;
        private int _RowsPerBlock;

        /// <summary>
        /// Gets number of blocks, the parent range is split into
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Gets the range being split
        /// </summary>
        public Excel.Range Range
        {
            get
            {
                return this._Range;
            }
            set
            {
                this._Range = value;
                // Setting Range resets the block size to the full row count, so Count is 1 until
                // RowsPerBlock is set again.
                this._RangeRowsCount = this.Range.Rows.Count;
                this.RowsPerBlock = this._RangeRowsCount;
            }
        }

        /// <summary>
        /// Gets a single row block by its index
        /// </summary>
        /// <param name="index">Row block index [1 .. UpperBound]</param>
        /// <returns>Row block at the specified index</returns>
        public Excel.Range this[int index]
        {
            get
            {
                if ((index < this.LowerBound) || (index > this.UpperBound))
                    throw new EAdxExcelUtilsException(String.Format("Index {0} is out of bounds", index), 204);

                Excel.Range blockRange = null;
                Excel.Range rows = null;

                try
                {
                    int rowsToTake = this.RowsPerBlock;
                    // The last block holds the remainder rows. For example, 10 rows in blocks of 4
                    // gives blocks of 4, 4 and 2.
                    if ((index == this.UpperBound) && (this._RangeRowsCount % this.RowsPerBlock > 0))
                        rowsToTake = this._RangeRowsCount % this.RowsPerBlock;

                    // Blocks are 1-based: block n starts at row (n-1)*RowsPerBlock + 1. The caller
                    // owns the returned range.
                    rows = (Excel.Range)this.Range.Rows[(index-1)*this.RowsPerBlock + 1, Type.Missing];
                    blockRange = rows.Resize[rowsToTake, Type.Missing];
                    return blockRange;
                }
                finally
                {
                    adxUtils.ReleaseComObject(rows);
                }
            }
        }

        /// <summary>
        /// Gets or sets rows count per block
        /// </summary>
        public int RowsPerBlock
        {
            get
            {
                return this._RowsPerBlock;
            }
            private set
            {
                // The block size is capped at the row count, and Count rounds up. A value of zero
                // makes the division throw.
                if (value > this._RangeRowsCount)
                    this._RowsPerBlock = this._RangeRowsCount;
                else
                    this._RowsPerBlock = value;

                this.Count = this._RangeRowsCount / this._RowsPerBlock;
                if (this._RangeRowsCount % this._RowsPerBlock > 0)
                    this.Count = this.Count + 1;
            }
        }

        /// <summary>
        /// Gets the beginning index [1]
        /// </summary>
        public readonly int LowerBound = 1; //beginning index

        /// <summary>
        /// Gets the end index
        /// </summary>
        public int UpperBound //end index
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Initializes an instance of the adxExcelRowBlocks class
        /// </summary>
        /// <param name="ARange">Range to split</param>
        /// <param name="RowsPerBlock">Rows per block</param>
        public adxExcelRowBlocks(Excel.Range ARange, int RowsPerBlock)
        {
            this.Range = ARange;
            this.RowsPerBlock = RowsPerBlock;
        }
    }
}
