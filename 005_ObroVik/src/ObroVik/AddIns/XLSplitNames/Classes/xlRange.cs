/*
 * Describes a block of Excel cells as a base range split into an optional header row and a data
 * range, and builds a caption for each data column. SetBaseRange takes a selection or table, works
 * out whether a header sits above or inside it, sets HasHeaderRow, and then fills RangeColumns
 * once. Setting HasHeaderRow later recomputes the ranges and refreshes captions in place.
 * FillColumnNames reads header cells or generates captions, numbers case-insensitive duplicates,
 * and raises AfterFillColumnNames. The three range properties own their COM references and release
 * the old one whenever they are replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;

using ObroVik.AddIns.XL;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Common.XL;

namespace ObroVik.AddIns.XLSplitNames.Classes
{
    /// <summary>
    /// Raised after the column captions are built; onlyRefreshText tells a rename from a rebuilt list.
    /// </summary>
    internal delegate void AfterFillColumnNamesDelegate(xlRange sender, bool onlyRefreshText);

    [ComVisible(false)]
    internal class xlRange
    {
        private Range dataRange;
        private Range baseRange;
        private Range headerRange;
        public xlColumnList RangeColumns;
        private bool hasHeaderRow;

        /// <summary>
        /// True when the header row lies just above BaseRange rather than in its first row, as with
        /// a table whose data body becomes the base range.
        /// </summary>
        protected bool baseRangeHasHeaderRowAbove;
        /// <summary>
        /// False while SetBaseRange runs, so HasHeaderRow does not refresh captions before the full
        /// fill at the end.
        /// </summary>
        private bool canCall_FillColumnNames_from_HasHeaderRow;

        /// <summary>
        /// The parentheses mark a caption made up for a blank header cell, e.g. "(Column D)".
        /// Without a header row, the plain form "Column D" is used.
        /// </summary>
        public const string COLUMN_NAME_FORMAT_IF_HAS_HEADER = "(Column {0})";
        public const string COLUMN_NAME_FORMAT_IF_NO_HEADER = "Column {0}";

        public xlRange(ActionProcess AParent)
        {
            RangeColumns = new xlColumnList(this);
        }

        /// <summary>
        /// Empties the column lists, including KeyColumns, and releases all three ranges through
        /// their setters.
        /// </summary>
        public void Dispose()
        {
            if (RangeColumns != null)
                RangeColumns.Clear();
            RangeColumns = null;
            this.DataRange = null;
            this.BaseRange = null;
            this.HeaderRange = null;
        }

        public Range DataRange
        {
            get { return dataRange; }
            // Releases the previous range before storing the new one. The setter is private, so
            // only this class swaps ranges.
            private set
            {
                if (dataRange != null)
                    adxUtils.ReleaseComObject(dataRange);
                dataRange = value;
            }
        }

        public Range BaseRange
        {
            get { return baseRange; }
            private set
            {
                if (baseRange != null)
                    adxUtils.ReleaseComObject(baseRange);
                baseRange = value;
            }
        }

        public Range HeaderRange
        {
            get { return headerRange; }
            private set
            {
                if (headerRange != null)
                    adxUtils.ReleaseComObject(headerRange);
                headerRange = value;
            }
        }

        /// <summary>
        /// Setting the value rebuilds DataRange and HeaderRange from BaseRange, so BaseRange must
        /// already be set. After SetBaseRange has finished, setting it also refreshes the captions.
        /// </summary>
        public bool HasHeaderRow
        {
            get { return hasHeaderRow; }
            set
            {
                Range br = null, bc = null, resized = null;
                try
                {
                    hasHeaderRow = value;
                    if (hasHeaderRow)
                    {
                        br = this.BaseRange.Rows;
                        bc = this.BaseRange.Columns;
                        if (baseRangeHasHeaderRowAbove)
                        {
                            // With a header above, the data is the whole base range, taken as a
                            // zero-row offset so that DataRange holds a Range of its own.
                            this.DataRange = this.BaseRange.get_Offset(0, Type.Missing);
                            resized = this.BaseRange.get_Resize( 1, bc.Count);
                            // The header is the row above the first base row. If the base starts
                            // in row 1 there is no row above, so the first base row itself is
                            // used.
                            if (resized.Row > 1)
                                this.HeaderRange = resized.get_Offset(-1, 0);
                            else
                                this.HeaderRange = resized.get_Offset(0 ,Type.Missing);
                        }
                        else
                        {
                            // A single row cannot hold both a header and data, so the nested set
                            // runs the no-header branch.
                            if (br.Count == 1)
                                HasHeaderRow = false;
                            else
                            {
                                // With the header inside, base A1:C10 is resized to A1:C9 and
                                // shifted down one row, giving data A2:C10, while the header is
                                // the first row, A1:C1.
                                resized = this.BaseRange.get_Resize(br.Count - 1, bc.Count);
                                this.DataRange = (Range)resized.get_Offset(1, 0);
                                this.HeaderRange = (Range)br[1, Type.Missing];
                            }
                        }
                    }
                    else
                    {
                        // The old data range is released here and the field is cleared directly,
                        // so the setter below does not release it a second time.
                        if (DataRange != null)
                            adxUtils.ReleaseComObject(DataRange);

                        dataRange = null;

                        if (baseRangeHasHeaderRowAbove)
                        {
                            // With a header above that is not used, the data grows one row upward.
                            // For example, base A2:C10 becomes A2:C11 and then A1:C10, so the
                            // former header row counts as data.
                            resized = this.BaseRange.get_Resize(adxRangeUtils.RowsCount(this.BaseRange) + 1, adxRangeUtils.ColumnsCount(this.BaseRange));
                            DataRange = resized.get_Offset(-1, 0);
                        }
                        else
                        {
                            DataRange = this.BaseRange.get_Offset(0, Type.Missing);
                        }
                        this.HeaderRange = null;
                    }
                    //! We don't know if changed from code or through editing -> refresh column list
                    if (canCall_FillColumnNames_from_HasHeaderRow)
                        FillColumnNames(true);
                }
                finally
                {
                    if (br  != null) adxUtils.ReleaseComObject(br);  br  = null;
                    if (bc  != null) adxUtils.ReleaseComObject(bc);  bc  = null;
                    if (resized != null) adxUtils.ReleaseComObject(resized); resized = null;
                }

            }
        }

        public event AfterFillColumnNamesDelegate AfterFillColumnNames;

        /// <summary>
        /// Order matters. First the flag blocks refreshes, then BaseRange and the header-above flag
        /// are settled, then HasHeaderRow derives the ranges, and finally one full fill builds new
        /// items before refreshes are allowed again. If an exception escapes, the flag stays false.
        /// </summary>
        public virtual void SetBaseRange(Range sourceBaseRange)
        {
            canCall_FillColumnNames_from_HasHeaderRow = false;
            this.BaseRange = sourceBaseRange;


            if (adxRangeUtils.HasListObject(sourceBaseRange))
            {
                object listObject = null;
                try
                {
                    listObject = adxRangeUtils.GetListObject(sourceBaseRange);
                    // For a table, the base becomes its data body. This assignment passes
                    // sourceBaseRange to the setter, which hands it to ReleaseComObject.
                    BaseRange = adxListObjectUtils.Get_DataBodyRange(listObject);
                    baseRangeHasHeaderRowAbove = adxListObjectUtils.HasHeaderRow(listObject);
                }
                finally
                {
                    if (listObject != null)
                        adxUtils.ReleaseComObject(listObject);
                    listObject = null;
                }
            }
            else
            {
                Range bc = null, fc = null, og = null, rg = null;
                try
                {
                    // Outside a table, a header above is assumed only when the first cell is below
                    // row 1, BaseRange reports no list header rows, and the range one row taller
                    // upward reports exactly one. For example, A2:C10 is tested as A1:C10.
                    bc = this.BaseRange.Cells;
                    fc = bc[1, 1] as Range;
                    if (fc.Row > 1)
                    {
                        og = this.BaseRange.get_Offset(-1, 0);
                        rg = og.get_Resize(adxRangeUtils.RowsCount(this.BaseRange) + 1, adxRangeUtils.ColumnsCount(this.BaseRange));
                        baseRangeHasHeaderRowAbove = (this.BaseRange.ListHeaderRows == 0) && (fc.Row > 1) && (rg.ListHeaderRows == 1);
                    }

                }
                finally
                {
                    if (bc != null) adxUtils.ReleaseComObject(bc); bc = null;
                    if (fc != null) adxUtils.ReleaseComObject(fc); fc = null;
                    if (og != null) adxUtils.ReleaseComObject(og); og = null;
                    if (rg != null) adxUtils.ReleaseComObject(rg); rg = null;
                }
            }
            // A header is used when one lies above, or else when Excel reports the first row of
            // the base range as a list header.
            this.HasHeaderRow = (baseRangeHasHeaderRowAbove || (!baseRangeHasHeaderRowAbove && BaseRange.ListHeaderRows == 1));

            // Passing false rebuilds the items, so item references from an earlier base range are
            // dropped.
            FillColumnNames(false);

            canCall_FillColumnNames_from_HasHeaderRow = true;
        }

        /// <summary>
        /// Produces one caption per column of DataRange. It either replaces RangeColumns (when
        /// aOnlyRefreshText is false or the list is empty) or renames the existing items in order.
        /// </summary>
        protected void FillColumnNames(bool aOnlyRefreshText)
        {
            if (this.BaseRange == null)
                return;

            Range ColumnRange = null;
            string[] ColumnNames;
            object[,] headerValues = null;
            object Temp = null;
            try
            {
                ColumnRange = this.DataRange.Columns;

                ColumnNames = new string[ColumnRange.Count];
                if (this.HasHeaderRow)
                {
                    // A multi-cell header comes back as a two-dimensional array. A single cell
                    // comes back as a scalar and is wrapped in a 1-based 1×1 array, so the loop
                    // below reads both alike.
                    Temp = this.HeaderRange.get_Value(Type.Missing);
                    if (Temp is Array)
                        headerValues = (object[,])Temp;
                    else
                        // Additional check for single column ranges
                    {
                        headerValues = (object[,])Array.CreateInstance(typeof(object), new int[] { 1, 1 }, new int[] { 1, 1 });
                        headerValues[1, 1] = Temp;
                    }
                    int i = 0;
                    int RowIdex = headerValues.GetLowerBound(0);
                    int ColIndex = headerValues.GetLowerBound(1);

                    while (i < ColumnNames.Length)
                    {
                        ColumnNames[i] = (headerValues[RowIdex, ColIndex] == null) ? string.Empty : headerValues[RowIdex, ColIndex].ToString();
                        // Line breaks inside a header cell become spaces.
                        ColumnNames[i] = (ColumnNames[i]).Replace("\n", " ");
                        if (string.IsNullOrEmpty(ColumnNames[i]))
                        {
                            // A blank header is named after its sheet column. With HeaderRange
                            // starting at column C, a blank second cell gets "(Column D)" in A1
                            // style or "(Column 4)" in R1C1 style.
                            int CurrentColIndex = this.HeaderRange.Column + i;
                            if (adxExcelUtils.Application.ReferenceStyle == XlReferenceStyle.xlA1)
                                ColumnNames[i] = string.Format(COLUMN_NAME_FORMAT_IF_HAS_HEADER, adxRangeUtils.ColumnNumberToName(CurrentColIndex));
                            else
                                ColumnNames[i] = string.Format(COLUMN_NAME_FORMAT_IF_HAS_HEADER, CurrentColIndex);
                        }
                        i++;
                        ColIndex++;
                    }
                }
                else
                {
                    for (int i = 0; i < ColumnNames.Length; i++)
                    {
                        // Without a header, every caption is generated from the first column of
                        // DataRange; starting at B gives "Column B", "Column C" and so on.
                        int CurrentColIndex = ColumnRange.Column + i;
                        if (adxExcelUtils.Application.ReferenceStyle == XlReferenceStyle.xlA1)
                            ColumnNames[i] = string.Format(COLUMN_NAME_FORMAT_IF_NO_HEADER, adxRangeUtils.ColumnNumberToName(CurrentColIndex));
                        else
                            ColumnNames[i] = string.Format(COLUMN_NAME_FORMAT_IF_NO_HEADER, CurrentColIndex);
                    }
                }

                // Renaming keeps the item objects, so references to them stay valid. This requires
                // the list to hold at least as many items as there are columns.
                if (aOnlyRefreshText && (this.RangeColumns.Count > 0))
                {
                    //" Same column count and names -> onlty refresh text

                    for (int i = 0; i < ColumnNames.Length; i++)
                    {
                        this.RangeColumns[i].ColumnName = ColumnNames[i];
                    }

                }
                else
                {
                    // Clear also empties KeyColumns.
                    this.RangeColumns.Clear();
                    for (int i = 0; i < ColumnNames.Length; i++)
                    {
                        this.RangeColumns.Add(ColumnNames[i]);
                    }
                }

                if (HasHeaderRow)
                {
                    // Duplicates are found case-insensitively through ToLower, and only when
                    // captions come from a header row.
                    SortedDictionary<string, List<xlColumnListItem>> duplicateCheck = new SortedDictionary<string, List<xlColumnListItem>>();
                    string lowerName = string.Empty;
                    List<xlColumnListItem> found = null;
                    foreach (xlColumnListItem item in this.RangeColumns)
                    {
                        lowerName = item.ColumnName.ToLower();
                        if (!duplicateCheck.TryGetValue(lowerName, out found))
                        {
                            found = new List<xlColumnListItem>();
                            duplicateCheck.Add(lowerName, found);
                        }
                        found.Add(item);
                    }

                    int hits = -1;
                    foreach (KeyValuePair<string, List<xlColumnListItem>> pair in duplicateCheck)
                    {
                        found = pair.Value;
                        if (found.Count > 1)
                        {
                            // Numbering restarts for each group and follows column order: "Name",
                            // "Age", "name" become "(1) Name", "Age", "(2) name".
                            hits = 1;
                            foreach (xlColumnListItem item in found)
                            {
                                item.ColumnName = string.Format("({0}) {1}", hits++, item.ColumnName);
                            }

                        }
                    }
                    duplicateCheck = null;
                    found = null;
                }

                if (AfterFillColumnNames != null)
                    AfterFillColumnNames(this, aOnlyRefreshText);

            }
            finally
            {
                ColumnNames = null;
                headerValues = null;

                Temp = null;

                // ColumnRange is released even if a step above throws.
                if (ColumnRange != null) adxUtils.ReleaseComObject(ColumnRange); ColumnRange = null;
            }
        }

    }
}
