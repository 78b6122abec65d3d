namespace ObroVik.NativeMethods
{
	using System;

	/// <summary>
	/// A message registered by name (RegisterWindowMessage), so that every window of the session
	/// gets the same id for it. Converts to its id.
	/// </summary>
	public class CustomAPIMessage
	{
		private uint message;

		public CustomAPIMessage(string name)
		{
			this.message = WinAPI.RegisterWindowMessage(name);
		}

		public static implicit operator int(CustomAPIMessage msg)
		{
			return (int)msg.message;
		}

		public static explicit operator uint(CustomAPIMessage msg)
		{
			return msg.message;
		}

		public int SendMessage(IntPtr hWnd, IntPtr wParam, IntPtr lParam)
		{
			return WinAPI.SendMessage(hWnd, (int)this.message, wParam, lParam).ToInt32();
		}

		/// <summary>
		/// A zero hWnd posts the message to the calling thread's queue.
		/// </summary>
		public void PostMessage(IntPtr hWnd, IntPtr wParam, IntPtr lParam)
		{
			WinAPI.PostMessage(hWnd, (int)this.message, wParam, lParam);
		}
	}
}
