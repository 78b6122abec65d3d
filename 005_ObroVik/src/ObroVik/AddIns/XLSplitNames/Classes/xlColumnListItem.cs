/*
 * Holds one column caption in a settable name so the list can rename items in place. ToString
 * returns the caption, and equality stays by reference.
 */
namespace ObroVik.AddIns.XLSplitNames.Classes
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class xlColumnListItem
    {
        private string columnName;

        public xlColumnListItem(string AColumnName)
        {
            this.ColumnName = AColumnName;
        }

        public string ColumnName
        {
            get { return this.columnName; }
            set { this.columnName = value; }
        }

        public override string ToString()
        {
            return this.ColumnName;
        }

    }
}
