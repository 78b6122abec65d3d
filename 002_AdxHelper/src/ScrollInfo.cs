/*
 * Holds the state of one scroll bar: its window handle, root window, orientation, position, page
 * size and range. Snapshot instances built from a SCROLLINFO carry no manager and fire nothing.
 * Tracked instances belong to xlScrollManager and receive snapshots through Update. They call back
 * into the manager when position or page size actually changes.
 */
using System;
using ObroVik.NativeMethods;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AdxHelper
{
    [ComVisible(false)]
    public class ScrollInfo
    {
        /// <summary>
        /// Null on snapshot instances, which keeps their setters silent.
        /// </summary>
        private xlScrollManager manager;
        
        public IntPtr MainWindow { get; private set; }

        private IntPtr handle = IntPtr.Zero;
        public IntPtr Handle 
        { 
            get
            {
                return this.handle;
            }
            private set
            {
                if ((IntPtr)this.handle != value)
                {
                    handle = value;
                    // The root ancestor is recomputed only when the handle changes; a zero handle
                    // leaves MainWindow at its default.
                    MainWindow = WinAPI.GetAncestor(handle, WinAPI.GA.GA_ROOT);
                }
            }
        }

        public ScrollOrientation Orientaion { get; private set; }
        /// <summary>
        /// Starting at -1 makes the first Update with a real position count as a change and notify
        /// the manager.
        /// </summary>
        private int position = -1;
        public int Position 
        { 
            get
            {
                return position;
            }
            private set
            {
                if (position != value)
                {
                    position = value;
                    if (manager != null)
                        manager.DoScrollPositionChanged(this);
                }
            }
        }
        /// <summary>
        /// Starting at 0, the first nonzero page size is reported as a change.
        /// </summary>
        private uint pageSize = 0;
        public uint PageSize 
        { 
            get
            {
                return pageSize;
            }
            private set
            {
                if (pageSize != value)
                {
                    pageSize = value;
                    if (manager != null)
                        manager.DoScrollSizeChanged(this);
                }
            }
        }
        public int MinPosition { get; private set; }
        public int MaxPosition { get; private set; }

        internal ScrollInfo(xlScrollManager owner, IntPtr hWnd)
        {
            manager = owner;
            this.Handle = hWnd;
        }

        internal ScrollInfo(IntPtr hWnd, ScrollOrientation scOrient, WinAPI.SCROLLINFO scInfo)
        {
            this.Handle = hWnd;
            this.Orientaion = scOrient;
            // Backing fields are written directly, so building a snapshot raises no change
            // callbacks.
            this.position = scInfo.nPos;
            this.pageSize = scInfo.nPage;
            this.MaxPosition = scInfo.nMax;
            this.MinPosition = scInfo.nMin;
        }

        /// <summary>
        /// Copies a snapshot through the setters; position is applied before page size, so when
        /// both differ the position callback comes first. Minimum and maximum changes raise no
        /// callback.
        /// </summary>
        public void Update(ScrollInfo scInfo)
        {
            this.Orientaion = scInfo.Orientaion;
            this.Position = scInfo.Position;
            this.PageSize = scInfo.PageSize;
            this.MaxPosition = scInfo.MaxPosition;
            this.MinPosition = scInfo.MinPosition;
        }

        public override string ToString()
        {
            return String.Format("hwnd {0:X}, pos {1}, page {2} min {3}, max {4}", 
                                ((IntPtr)this.Handle).ToInt64(),
                                this.Position, this.PageSize, this.MinPosition, this.MaxPosition);
        }
   }
}
