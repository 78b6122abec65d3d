/*
 * Same callback shape minus the code argument: two pointer-sized values, a settable ref flag, int
 * result.
 */
namespace ObroVik.NativeMethods
{
	public delegate int CustomHookHandler(System.IntPtr wParam, System.IntPtr lParam, ref bool handled);
}
