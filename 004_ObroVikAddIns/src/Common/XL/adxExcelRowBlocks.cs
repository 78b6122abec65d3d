using System;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns.Common.XL {
    /// <summary>
    /// Splits the rows of an Excel range into blocks of a given size.
    /// </summary>
    [ComVisible(false)]
    public sealed class adxExcelRowBlocks {
        private Excel.Range _Range;
        private int _RangeRowsCount;
        private int _RowsPerBlock;
        private int cc;

        /// <summary>
        /// The lower bound of the <c>adxExcelRowBlocks</c> 1.
        /// </summary>
        public readonly int LowerBound = 1;

        /// <summary>
        /// Instantiate a new instance of the <c>adxExcelRowBlocks</c> class.
        /// </summary>
        /// <param name="ARange">An <c>Excel.Range</c> whose rows are split into blocks</param>
        /// <param name="RowsPerBlock">The maximum number of rows per block</param>
        public adxExcelRowBlocks(Excel.Range ARange, int RowsPerBlock) {
            // Range must be set first. Its setter resets RowsPerBlock to the row count, so the
            // reverse order would overwrite the requested block size.
            this.Range = ARange;
            this.RowsPerBlock = RowsPerBlock;
        }

        #region Properties
        /// <summary>
        /// Gets the <c>range</c> that represents the current array in the resulting row chunks.
        /// </summary>
        public Excel.Range Range {
            get { return this._Range; }
            // Assigning a range recomputes the row count and resets the block size to the whole
            // range. The result is a single block until RowsPerBlock is set again.
            set {
                this._Range = value;
                this._RangeRowsCount = this.Range.Rows.Count;
                this.RowsPerBlock = this._RangeRowsCount;
            }
        }

        /// <summary>
        /// Returns an element from <c>adxExcelRowBlocks</c> collection. <c>Index</c> is the ordinal
        /// position of the element in the collection.
        /// </summary>
        public Excel.Range this[int index] {
            get {
                // Indices are 1-based, from LowerBound to Count.
                if (index < LowerBound || index > UpperBound)
                    throw new EAdxExcelUtilsException(String.Format("Index {0} is out of bounds", index), 204);
                Excel.Range result = null;
                Excel.Range tmpRange = null;
                try {
                    int RowsPerBlockTmp = RowsPerBlock;
                    // The last block holds only the remainder. For example, 10 rows at 4 per block
                    // gives blocks of 4, 4 and 2 rows.
                    if (index == UpperBound && this._RangeRowsCount % RowsPerBlock > 0) {
                        RowsPerBlockTmp = this._RangeRowsCount % RowsPerBlock;
                    }
                    // A block starts at row (index - 1) * RowsPerBlock + 1. With 4 per block,
                    // index 3 starts at row 9.
                    tmpRange = this.Range.Rows[(index - 1) * RowsPerBlock + 1];
                    result = tmpRange.Resize[RowsPerBlockTmp, Type.Missing];
                    return result;
                }
                finally {
                    // Only the helper row is released. The returned block is owned by the caller.
                    adxUtils.ReleaseComObject(tmpRange);
                }
            }
        }

        /// <summary>
        /// Rows per block gets or sets the maximum number of rows each block
        /// consists of. If the rows count is smaller than the defined block size. 
        /// then blocks size is equal to the rows count.
        /// </summary>
        public int RowsPerBlock {
            get { return this._RowsPerBlock; }
            private set {
                // A block size larger than the range is clamped to the row count, which gives one
                // block.
                if (value > this._RangeRowsCount)
                    _RowsPerBlock = _RangeRowsCount;
                else
                    this._RowsPerBlock = value;
                // Count is the row count divided by the block size, rounded up. For example, 10
                // rows at 4 per block gives 2, plus 1 for the remainder, so 3.
                this.Count = this._RangeRowsCount / this._RowsPerBlock;
                if (this._RangeRowsCount % this._RowsPerBlock > 0)
                    this.Count += 1;
            }
        }
        ///<summary>
        ///Gets or sets the number of elements in the <c>adxExcelRowBlocks</c>.
        ///</summary>
        public int Count {
            get => this.cc;
            private set => this.cc = value;
        }

        /// <summary>
        /// Gets the index of the last element in the <c>adxExcelRowBlocks</c>.
        /// </summary>        
        public int UpperBound {
            get { return this.Count; }
        }
        #endregion
    }
}
