/*
 * Declares the internal command codes, the FloatingDock sides and a MoveToDock delegate. It also
 * declares three internal structs that carry a window or monitor handle, a pointer-sized Rect
 * field and result flags such as processed or Exists.
 */
namespace AdxHelper
{
    using System;
    using ObroVik.NativeMethods;
    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.Security.Principal;

    /// <summary>
    /// Values are implicit and run from 0 in declaration order, so reordering them changes each
    /// number.
    /// </summary>
    internal enum UserCommand
    {
        ucSetDock,
        ucResetMoving,
        ucUpdateHosPosition,
        ucUpdateShadow,
        ucUnLockWindowUpdate,
        ucHostActivated,
        ucDrawShadow,
        ucUpdateUserArea,
        ucExist,
        ucGetMaximizeRect,
        ucGetReservedArea,
        ucCheckRegionExists
    }
    /// <summary>
    /// cancel is passed by reference, so the caller sees whatever value the handler leaves in it.
    /// </summary>
    public delegate void MoveToDockHandler(FloatingDock dock, ref Boolean cancel);

    public enum FloatingDock
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }

    internal struct GetMaximizeRectParam
    {
        public IntPtr windowHandle;
        public IntPtr reserved;
        public IntPtr Rect;
        public Boolean primaryRect;
        public Boolean processed;
    }
    internal struct GetReservedAreaParam
    {
        public IntPtr monitorHandle;
        public IntPtr Rect;
    }
    internal struct CheckRegionExistsParam
    {
        public IntPtr MonitorHandle;
        public FloatingDock Dock;
        public bool Exists;
    }
}
