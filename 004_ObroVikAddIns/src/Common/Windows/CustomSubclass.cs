using System;

namespace ObroVik.AddIns.Common.Windows
{
    /// <summary>
    /// Implementaation subclassing windows
    /// </summary>
    internal class CustomSubclass
    {

        #region Fields

        /// <summary>
        /// Original <see cref="WinAPI.WndProc"/>
        /// </summary>
        private IntPtr oldWindowProc;

        /// <summary>
        /// <see cref="WinAPI.WndProc"/> witch call custom delegate
        /// </summary>
        private WinAPI.WndProc CallbackDelegate = null;

        /// <summary>
        /// Handle subclassing window
        /// </summary>
        protected IntPtr handle = System.IntPtr.Zero;

        #endregion

        #region Events

        /// <summary>
        /// Event <see cref="WinAPI.WndProc"/>
        /// </summary>
        public event WinAPI.CustomWndProc OnCallWndProc;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal CustomSubclass()
        {
            handle = System.IntPtr.Zero;
            // The delegate is held in a field so the garbage collector cannot collect it while
            // native code still calls it through the installed window procedure pointer.
            CallbackDelegate = new WinAPI.WndProc(WndProc);
        }

        #endregion

        #region Destructor

        internal virtual void Dispose()
        {
            // Assigning zero restores the original window procedure of the current window before
            // the handle is dropped.
            Handle = System.IntPtr.Zero;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Handle subclassing window
        /// </summary>
        public virtual IntPtr Handle
        {
            get
            {
                return handle;
            }
            set
            {
                if (value != handle)
                {
                    // Only live windows or zero are accepted; any other value is ignored and the
                    // existing subclass stays in place.
                    if (WinAPI.IsWindow(value) || value == System.IntPtr.Zero)
                    {
                        // Must run before the field is updated, because SetProcCheckUnicode
                        // restores the procedure on the previous handle read from that field.
                        SetProcCheckUnicode(value);
                        handle = value;
                    }
                }

            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Default callback function
        /// </summary>
        /// <param name="hwnd">Handle window</param>
        /// <param name="uMsg">Message indentifier</param>
        /// <param name="wParam">First message parameter</param>
        /// <param name="lParam">Second message parameter</param>
        /// <returns>Result processing message</returns>
        internal IntPtr DefaultWndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            return WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
        }

        /// <summary>
        /// Base subclass windows
        /// </summary>
        /// <param name="AHandle">Handle window</param>
        protected void SetProcCheckUnicode(IntPtr AHandle)
        {
            // Unhooks the previous window first so it is not left calling this callback.
            if (handle != System.IntPtr.Zero && oldWindowProc != System.IntPtr.Zero)
                WinAPI.SetWindowLongCheckUnicode(handle, WinAPI.GWL_WNDPROC, oldWindowProc);

            // Zero skips subclassing, which is how clearing Handle only restores the old
            // procedure.
            if ((int)AHandle > 0)
            {
                // The current procedure is read before it is replaced, since every unhandled
                // message is forwarded to it.
                oldWindowProc = WinAPI.GetWindowLongCheckUnicode(AHandle, WinAPI.GWL_WNDPROC);
                WinAPI.SetWindowProcCheckUnicode(AHandle, WinAPI.GWL_WNDPROC, CallbackDelegate);
            }
        }

        protected void SetProc(IntPtr AHandle)
        {
            if (handle != System.IntPtr.Zero && oldWindowProc != System.IntPtr.Zero)
            {
                if (!WinAPI.x64)
                    WinAPI.SetWindowLong(handle, WinAPI.GWL_WNDPROC, (uint)oldWindowProc);
                else
                    WinAPI.SetWindowLongCheckUnicode(handle, WinAPI.GWL_WNDPROC, oldWindowProc);
            }

            if ((int)AHandle > 0)
            {
                oldWindowProc = WinAPI.GetWindowLongCheckUnicode(AHandle, WinAPI.GWL_WNDPROC);
                WinAPI.SetWindowProcCheckUnicode(AHandle, WinAPI.GWL_WNDPROC, CallbackDelegate);
            }
        }

        /// <summary>
        /// <see cref="WinAPI.WndProc"/> witch call custom delegate <see cref="OnCallWndProc"/>
        /// </summary>
        /// <param name="hwnd">Handle window</param>
        /// <param name="uMsg">Message indentifier</param>
        /// <param name="wParam">First message parameter</param>
        /// <param name="lParam">Second message parameter</param>
        /// <returns>Result processing message</returns>
        private IntPtr WndProc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            // A handler sets Instead to true to return its own result and skip the original
            // procedure; with several handlers, Instead is shared and only the last handler's
            // result is returned.
            bool Instead = false;
            if (OnCallWndProc != null)
            {
                int Result = OnCallWndProc(hwnd, uMsg, wParam, lParam, ref Instead);

                if (!Instead)
                    return WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
                else
                    return (IntPtr)Result;
            }
            else
                return WinAPI.CallWindowProc(oldWindowProc, hwnd, uMsg, wParam, lParam);
        }

        #endregion
    }
}
