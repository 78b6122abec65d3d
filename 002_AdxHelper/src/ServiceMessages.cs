/*
 * Shared identifiers for the custom window message and the wParam code that GlowFrame posts to
 * itself to defer repositioning.
 */
namespace AdxHelper
{
	using System;
	using System.Windows.Forms;

	using ObroVik.NativeMethods;

	class ServiceMessages
	{
		internal static IntPtr ResultOK = (IntPtr)0x4d;
		internal const int USER_ACTION_POSITION_UPDATE = 6;
		internal static CustomAPIMessage msgUserCommand = new CustomAPIMessage("WM_USERCOMMAND");
	}
}
