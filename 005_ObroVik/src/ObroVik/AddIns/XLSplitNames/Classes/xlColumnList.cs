/*
 * Wraps a private List of column items behind IList, forwarding each list member to it, and adds
 * Add(string) to create an item from a caption. It also exposes KeyColumns, a second public list
 * that none of these members fill. Clear empties KeyColumns together with the main list, so
 * rebuilding the columns also drops any key selection.
 */
using System;

using System.Collections.Generic;

using ObroVik.AddIns.XL;

namespace ObroVik.AddIns.XLSplitNames.Classes
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class xlColumnList : IList<xlColumnListItem>
    {
        private readonly List<xlColumnListItem> list;
        /// <summary>
        /// Readonly only guards the reference; callers can still add and remove entries directly.
        /// </summary>
        public readonly List<xlColumnListItem> KeyColumns;

        public xlColumnList(xlRange AParent)
        {
            this.list = new List<xlColumnListItem>();
            this.KeyColumns = new List<xlColumnListItem>();
        }

        /// <summary>
        /// Each call creates a new item, so the same caption added twice gives two distinct items,
        /// which Contains and IndexOf tell apart by reference.
        /// </summary>
        public void Add(string AColumnName)
        {
            xlColumnListItem item = new xlColumnListItem(AColumnName);
            this.list.Add(item);
        }

        public int IndexOf(xlColumnListItem item)
        {
            return this.list.IndexOf(item);
        }

        public void Insert(int index, xlColumnListItem item)
        {
            this.list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            this.list.RemoveAt(index);
        }

        public xlColumnListItem this[int index]
        {
            get
            {
                return this.list[index];
            }
            set
            {
                this.list[index] = value;
            }
        }

        public void Add(xlColumnListItem item)
        {
            this.list.Add(item);
        }

        public void Clear()
        {
            this.list.Clear();
            this.KeyColumns.Clear();
        }

        public bool Contains(xlColumnListItem item)
        {
            return this.list.Contains(item);
        }

        public void CopyTo(xlColumnListItem[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.list.Count; }
        }

        public bool IsReadOnly
        {
            // Insert, Remove and RemoveAt leave KeyColumns untouched, so removing a column here
            // leaves any matching entry in KeyColumns.
            get { return false; }
        }

        public bool Remove(xlColumnListItem item)
        {
            return this.list.Remove(item);
        }

        public IEnumerator<xlColumnListItem> GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
    }
}
