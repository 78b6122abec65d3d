/*
 * Declares a callback type taking an int code, two pointer-sized values and a ref flag the handler
 * can set.
 */
namespace ObroVik.NativeMethods
{
	public delegate int CustomHookExHandler(int code, System.IntPtr wParam, System.IntPtr lParam, ref bool handled);
}
