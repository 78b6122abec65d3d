/*
 * Passed to a progress method, these args carry the caller's DataObj and forward progress updates.
 * With an owning ProgressForm on the same thread, updates go straight to it. Otherwise position,
 * maximum and text are packed into an unmanaged block and posted to ProgressForm.CurrentHandle,
 * whose WndProc frees it. Cancel reads the dialog's shared static flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.AddIns.Templates
{
	[ComVisible(false)]
	public class ProgressValueArgs : EventArgs, IDisposable
	{
		// Additional properties for object
		public object DataObj;

		/// <summary>
		/// Null for args made by the DialogExecute paths that run the job outside the dialog, which
		/// switches every update to SendParam.
		/// </summary>
		private ProgressForm owner;
		public int position;
		public int maxValue;
		private string text = string.Empty;

		internal ProgressValueArgs(ProgressForm AOwner)
			: base()
		{
			this.owner = AOwner;
		}

		public ProgressValueArgs()
			: base()
		{
		}

		public int MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				// Setting a new maximum also resets position to 0 before reporting.
				this.maxValue = value;
				position = 0;

				if (owner != null)
					owner.SetProgressValue(position, maxValue);
				else
					SendParam();
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				text = value;

				if (owner != null)
					owner.lblHint.Text = text;
				else
					SendParam();
			}
		}

		/// <summary>
		/// Does nothing while CurrentHandle is zero, so such updates are lost rather than queued.
		/// </summary>
		private void SendParam()
		{
			if (ProgressForm.CurrentHandle != IntPtr.Zero)
			{
				ProgressValueParams val; 
				// 
				// Set up the control to be displayed. 
				// 
				val = new ProgressValueParams();

				val.Position = position;
				val.MaxValue = maxValue;
				val.Text = text;

				// 
				// Allocate a block of HGlobal memory the size of 
				// the class. 
				// 
				IntPtr myIntPtr = Marshal.AllocHGlobal(Marshal.SizeOf(val));
				// 
				// Marshal the data from the class to the 
				// newly-allocated memory. 
				// 
				Marshal.StructureToPtr(val, myIntPtr, false);
				// 
				// Make the system call 
				// 
				ProgressForm.MsgProgressCommand.PostMessage(
						ProgressForm.CurrentHandle, (IntPtr)ProgressCommand.cmdParamChanged, myIntPtr);
			}
		}

		public bool Cancel
		{
			get
			{
				return ProgressForm.Cancel;
			}
		}

		/// <summary>
		/// Closes whichever dialog CurrentHandle names, with OK.
		/// </summary>
		public void Break()
		{
			ProgressForm.MsgProgressCommand.PostMessage(
					ProgressForm.CurrentHandle, (IntPtr)ProgressCommand.cmdTerminateThread, IntPtr.Zero);
		}

		/// <summary>
		/// Reports first and increments afterwards, so after MaxValue = 5, five calls show 0, 1, 2,
		/// 3, 4.
		/// </summary>
		public void UpdatePosition()
		{
			if (owner != null)
				owner.SetProgressValue(position, maxValue);
			else
				SendParam();

			position++;
		}

		/// <summary>
		/// Clamps only from above: with maxValue 10, passing 12 reports 10.
		/// </summary>
		public void UpdatePosition(int aPosition)
		{
			position = aPosition;
			if (aPosition > maxValue)
				position = maxValue;

			if (this.owner != null)
				owner.SetProgressValue(position, maxValue);
			else
				SendParam();
		}

		/// <summary>
		/// Empty, so the using blocks around these args release nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
		}

		/// <summary>
		/// За этим дескриптором мы будем следить в рамках нашего процесса в рамках системы.
		/// </summary>
		public IntPtr ProgressFormHandle
		{
			// With an owner this is the owner's handle; otherwise it is the shared CurrentHandle,
			// which is zero when no dialog is up.
			get 
			{
				if (owner != null)
					return owner.Handle;
				
				return ProgressForm.CurrentHandle;
			}
		}

		public System.Windows.Forms.IWin32Window ProgressFormWindow
		{
			get
			{
				if (owner != null)
					return new ObroVik.AddIns.Common.Win32WindowAdapter(owner.Handle);

				return new ObroVik.AddIns.Common.Win32WindowAdapter(ProgressForm.CurrentHandle);
			}
		}
	}
}
