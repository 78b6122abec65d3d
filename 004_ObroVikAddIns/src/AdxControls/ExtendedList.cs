/*
 * A List<T> that raises ListChanged after each add, insert, remove or clear made through these
 * methods, passing the list itself as the sender. The methods hide the List<T> members rather than
 * override them, so the event fires only when calls go through an ExtendedList<T> reference, and
 * indexer assignments do not raise it.
 */
using System;
using System.Collections.Generic;

namespace ObroVik.AddIns.AdxControls
{
    public class ExtendedList<T> : List<T>
    {
        public event EventHandler ListChanged;

        public new void Add(T item)
        {
            base.Add(item);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);
        }

        public new void AddRange(IEnumerable<T> collection)
        {
            base.AddRange(collection);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns early on an empty list, so clearing an empty list raises no event.
        /// </summary>
        public new void Clear()
        {
            if (base.Count == 0)
                return;

            base.Clear();
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);
        }

        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            base.InsertRange(index, collection);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);

        }

        /// <summary>
        /// Raises ListChanged even when the item was not found and the method returns false.
        /// </summary>
        public new bool Remove(T item)
        {
            bool retVal = base.Remove(item);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);

            return retVal;
        }

        /// <summary>
        /// Raises the event once for the whole call, even when the predicate matches nothing and
        /// the result is 0.
        /// </summary>
        public new int RemoveAll(Predicate<T> match)
        {
            int retVal = base.RemoveAll(match);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);

            return retVal;
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);

        }

        /// <summary>
        /// The argument checks in the base call happen first, so the event is not raised when the
        /// range is invalid.
        /// </summary>
        public new void RemoveRange(int index, int count)
        {
            base.RemoveRange(index, count);
            if (this.ListChanged != null)
                this.ListChanged(this, EventArgs.Empty);
        }
    };
}
