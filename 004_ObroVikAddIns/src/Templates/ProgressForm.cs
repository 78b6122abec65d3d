/*
 * Shows a modal progress dialog while a caller-supplied progress method runs. The method runs
 * either on the UI thread inside the dialog's first Activated event (DialogExecute), or on the
 * calling thread while a second thread owns the dialog (the DialogExecuteThread variants). The two
 * sides share state through static fields: cancel, dialogResult, caption, CurrentHandle, thread,
 * OwnerWindow and the event ee. Workers talk to the dialog by posting the custom
 * MsgProgressCommand to CurrentHandle, and WndProc unpacks parameter updates, terminate and break
 * commands. Cancellation is cooperative: the Stop button, Escape, closing and break only set
 * cancel, and the job reads it through ProgressValueArgs.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

using ObroVik.AddIns.Windows;
using ObroVik.AddIns.Windows.Hooks;
using ObroVik.AddIns.Common.Windows;

using ObroVik.AddIns.Templates;

namespace ObroVik.AddIns.Templates
{
	using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
	[ComVisible(false)]
	public class ProgressForm : Form
	{
		#region Messages
		/// <summary>
		/// The one message workers use to reach the dialog: wParam holds a ProgressCommand, and
		/// lParam is either zero or an unmanaged ProgressValueParams block.
		/// </summary>
		public static CustomAPIMessage MsgProgressCommand = new CustomAPIMessage("WM_VC_PROGRESSCOMMAND");
		#endregion
		#region Win32 API
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 4)]
		internal struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		[DllImport("User32", SetLastError = true)]
		internal static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);

		#endregion
		#region Fields
		/// <summary>
		/// Guards creation of the dialog thread. OnThreadStart holds it for the whole life of the
		/// thread-owned dialog, so a new DialogExecuteThread call waits at WaitOne until the
		/// previous dialog thread has disposed its form.
		/// </summary>
		internal static Mutex mutex = new Mutex(false);
		/// <summary>
		/// Handle of the dialog that workers post to. Zero means there is no dialog to message, and
		/// SendParam then drops updates.
		/// </summary>
		internal static IntPtr CurrentHandle = IntPtr.Zero;
		#endregion

		// Additional properties for object
		public object dataObj;

		#region PROPERTIES
		/// <summary>
		/// Centers the window over the foreground window when the handle is created, since
		/// StartPosition is Manual. Example: a foreground window spanning Left 100 to Right 900
		/// with a form width of 300 gives X = 100 + (800 - 300) / 2 = 350.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x08000000;

				if (DesignMode == false)
				{
					IntPtr foreHwnd = NativeMethods.GetForegroundWindow();
					
					if (foreHwnd != IntPtr.Zero)
					{
						RECT foreRect;
						GetWindowRect(foreHwnd, out foreRect);

						cp.X = foreRect.Left + (foreRect.Right - foreRect.Left - cp.Width) / 2;
						cp.Y = foreRect.Top + (foreRect.Bottom - foreRect.Top - cp.Height) / 2;
					}
				}

				return cp;
			}
		}
		#endregion

		#region METHODS
		ProgressMethod OnProgressMethod;
		bool activated;
		#region Methods for marshaling
		/// <summary>
		/// Blocks until OnThreadStart has published the dialog's handle and set ee, but only if the
		/// last execution asked for a dialog. Because ee is AutoReset, each Set releases only one
		/// waiter.
		/// </summary>
		public static void WaitOne()
		{
			if (ee != null)
				if (isProgressDialog)
				{
					ee.WaitOne();
				}
		}

		public static System.Windows.Forms.DialogResult ObdelixDialogResult
		{
			get { return ProgressForm.dialogResult; }
		}

		public static bool Cancel
		{
			get { return ProgressForm.cancel; }
		}
		public static string Caption
		{
			get { return ProgressForm.caption; }
			set { ProgressForm.caption = value; }
		}

		/// <summary>
		/// A null progressMethod leaves OnProgressMethod unset, so Activated runs nothing and the
		/// form stays open until it is closed or messaged. OnThreadStart builds its dialog this
		/// way. The keyboard hook is tied to the foreground window at construction time.
		/// </summary>
		public ProgressForm(ProgressMethod progressMethod, object ADataObj, string AFormText)
		{
			InitializeComponent();
			this.Text = AFormText;
			lblHint.Text = ObroVik.AddIns.Templates.Localization.ui.Processing;

			activated = false;
			this.Activated +=
				new EventHandler(OnProgressFormActivated);

			dataObj = ADataObj;
			if (progressMethod != null)
				OnProgressMethod = progressMethod;

			keyboardHook = new CustomHook(NativeMethods.HookType.WH_KEYBOARD, NativeMethods.GetForegroundWindow());
			keyboardHook.OnCallHook += new NativeMethods.CustomHookProc(OnCallKeyboardHook);
		}

		/// <summary>
		/// Disposing the hook here stops OnCallKeyboardHook callbacks once the form is gone.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (keyboardHook != null) {
					keyboardHook.Dispose();
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		CustomHook keyboardHook;

		/// <summary>
		/// Marks cancellation in the shared flag and closes with Abort, the same outcome as a
		/// posted cmdBreak.
		/// </summary>
		public void Break()
		{
			cancel = true;
			dialogResult = System.Windows.Forms.DialogResult.Abort;
			Close();
		}

		private int OnCallKeyboardHook(IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Escape only sets the flag; the job has to poll Cancel to stop.
			if (wParam.ToInt32() == (int)Keys.Escape)
				cancel = true;

			return 0;
		}

		/// <summary>
		/// Records whether the last execution showed a dialog; WaitOne relies on it to avoid
		/// waiting on an ee that no thread will set.
		/// </summary>
		static bool isProgressDialog = true;
		/// <summary>
		/// Synchronous variant. Without a dialog, the method runs here with owner-less args, and
		/// because CurrentHandle was just zeroed their updates are dropped. With a dialog,
		/// ShowDialog drives the method from OnProgressFormActivated.
		/// </summary>
		public static DialogResult DialogExecute(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, string AFormText)
		{
			CurrentHandle = IntPtr.Zero;
			dialogResult = System.Windows.Forms.DialogResult.OK;
			cancel = false;
			isProgressDialog = showProgressDialog;

			if (!showProgressDialog)
			{
				if (progressMethod != null)
				{
					using (ProgressValueArgs args = new ProgressValueArgs(null))
					{
						args.DataObj = ADataObj;
						progressMethod(args);
						if (args.Cancel)
							dialogResult = System.Windows.Forms.DialogResult.Abort;
					}
				}
				return dialogResult;
			}
			
			using (ProgressForm progressForm = new ProgressForm(progressMethod, ADataObj, AFormText))
			{
				// dialogResult becomes whatever ShowDialog returns: OK after the method finishes,
				// or Cancel or Abort from the handlers.
				dialogResult = progressForm.ShowDialog();
			}
			return dialogResult;
		}

		/// <summary>
		/// Passes a ThreadStartData with no listener to the thread, so a Stop click on this path
		/// notifies no window.
		/// </summary>
		public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, System.Windows.Forms.IWin32Window owner = null)
		{
			OwnerWindow = owner;
			CurrentHandle = IntPtr.Zero;
			dialogResult = System.Windows.Forms.DialogResult.OK;


			// Held only while the Thread object is created, so this waits for any earlier dialog
			// thread to release it.
			mutex.WaitOne();
			thread = new Thread(new ParameterizedThreadStart(OnThreadStart));
			thread.Priority = ThreadPriority.Normal;
			mutex.ReleaseMutex();
			cancel = false;

			isProgressDialog = showProgressDialog;

			if (!showProgressDialog)
			{
				if (progressMethod != null)
				{
					using (ProgressValueArgs args = new ProgressValueArgs(null))
					{
						args.DataObj = ADataObj;
						progressMethod(args);
						if (args.Cancel)
							dialogResult = System.Windows.Forms.DialogResult.Abort;
					}
				}
			}
			else
			{
				// Clears any leftover signal so that WaitOne waits for this dialog's handle.
				ee.Reset();
                ThreadStartData data = new ThreadStartData();
                
				thread.Start(data);

				if (progressMethod != null)
				{
					using (ProgressValueArgs args = new ProgressValueArgs(null))
					{
						args.DataObj = ADataObj;
						progressMethod(args);
						if (args.Cancel)
							dialogResult = System.Windows.Forms.DialogResult.Abort;
					}
				}
			}

			// Once the job has returned, asks a dialog thread still marked Running to close its
			// form with Abort.
			if (thread.ThreadState == System.Threading.ThreadState.Running)
				ProgressForm.MsgProgressCommand.PostMessage(CurrentHandle, (IntPtr)ProgressCommand.cmdBreak, IntPtr.Zero);

			thread = null;
			return dialogResult;
		}

		/// <summary>
		/// Passing string.Empty picks the title overload, so owner and listener are both null.
		/// </summary>
		public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj)
		{
			return DialogExecuteThread(progressMethod, showProgressDialog, ADataObj, string.Empty);
		}

		public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, string AFormTitle, System.Windows.Forms.IWin32Window owner)
		{
			// The six-argument overload never assigns OwnerWindow, so the owner is stored here for
			// OnThreadStart's ShowDialog.
			OwnerWindow = owner;
			return DialogExecuteThread(progressMethod, showProgressDialog, ADataObj, AFormTitle, owner, null);
		}

		public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, string AFormTitle, WindowStopListener windowStopListener)
		{
			return DialogExecuteThread(progressMethod, showProgressDialog, ADataObj, AFormTitle, null, windowStopListener);
		}

		public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, string AFormTitle)
		{
			return DialogExecuteThread(progressMethod, showProgressDialog, ADataObj, AFormTitle, null, null);
		}

		/// <summary>
		/// Thread argument wrapper; OnThreadStart accepts either this or a bare WindowStopListener.
		/// </summary>
		class ThreadStartData
		{
			public WindowStopListener WindowStopListener { get; set; }
			public ThreadStartData()
			{
				WindowStopListener = null;
			}
		}

        /// <summary>
        /// Refuses to start while thread is non-null, meaning another execution has not finished,
        /// and returns Abort after a trace line.
        /// </summary>
        public static DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, object ADataObj, string AFormTitle, System.Windows.Forms.IWin32Window owner, WindowStopListener windowStopListener)
        {
            if (thread != null)
            {
                System.Diagnostics.Trace.WriteLine("Another DialogExecuteThread should be complete");
                return DialogResult.Abort;
            }

            CurrentHandle = IntPtr.Zero;
            dialogResult = System.Windows.Forms.DialogResult.OK;

            mutex.WaitOne();
            thread = new Thread(new ParameterizedThreadStart(OnThreadStart));
            thread.Priority = ThreadPriority.Normal;
            mutex.ReleaseMutex();

            isProgressDialog = showProgressDialog;
            cancel = false;
            // Set before the thread starts because OnThreadStart reads Caption to title its form.
            Caption = AFormTitle;

            if (!showProgressDialog)
            {
                if (progressMethod != null)
                {
                    using (ProgressValueArgs args = new ProgressValueArgs(null))
                    {
                        args.DataObj = ADataObj;
                        progressMethod(args);
                        if (args.Cancel)
                            dialogResult = System.Windows.Forms.DialogResult.Abort;
                    }
                }
            }
            else
            {
                ee.Reset();
                // The listener itself is the thread argument; OnThreadStart falls back to casting
                // data to WindowStopListener.
                thread.Start(windowStopListener);

                // Даем время запуститься потоку - произойдет переключение на выполнение нового потока из прожки.
                // Но надо понимать, что незапустившиеся процессы в потоке мы взаимодействовать с ним не можем
                System.Threading.Thread.Sleep(500);

                if (progressMethod != null)
                {
                    using (ProgressValueArgs args = new ProgressValueArgs(null))
                    {
                        args.DataObj = ADataObj;
                        progressMethod(args);
                        if (args.Cancel)
                            dialogResult = System.Windows.Forms.DialogResult.Abort;
                    }
                }
            }
            if (thread != null && (thread.ThreadState == ThreadState.Running))
                ProgressForm.MsgProgressCommand.PostMessage(CurrentHandle, (IntPtr)ProgressCommand.cmdBreak, IntPtr.Zero);

            // Clearing thread lets the next call pass the guard at the top, and tells a
            // not-yet-started OnThreadStart to skip its dialog.
            thread = null;
            return dialogResult;
        } 

        /// <summary>
        /// AutoReset event that OnThreadStart sets once CurrentHandle holds the dialog's handle.
        /// </summary>
        public static System.Threading.EventWaitHandle ee = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);

		static Thread thread = null;
		static bool cancel = false;
		/// <summary>
		/// Reset to OK on each execution; only Abort, Cancel or a ShowDialog result ever replace
		/// it.
		/// </summary>
		static System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.OK;
		static string caption = string.Empty;

		/// <summary>
		/// Consumed and cleared by OnThreadStart after its ShowDialog.
		/// </summary>
		static IWin32Window OwnerWindow = null;

		/// <summary>
		/// Returns the method's return value instead of a DialogResult; an Abort is readable only
		/// through ObdelixDialogResult. The thread starts with no argument, so no stop listener is
		/// notified.
		/// </summary>
		public static object DialogExecuteThreadRet(ProgressMethodRet progressMethod, bool showProgressDialog, object ADataObj, string AFormTitle)
		{
			CurrentHandle = IntPtr.Zero;
			dialogResult = System.Windows.Forms.DialogResult.OK;
			object ret = null;

			mutex.WaitOne();
			thread = new Thread(new ParameterizedThreadStart(OnThreadStart));

            thread.Priority = ThreadPriority.Normal;
            mutex.ReleaseMutex();
            cancel = false;
            Caption = AFormTitle;
			isProgressDialog = showProgressDialog;

			if (!showProgressDialog)
			{
				if (progressMethod != null)
				{
					using (ProgressValueArgs args = new ProgressValueArgs(null))
					{
						args.DataObj = ADataObj;
						ret = progressMethod(args);
						if (args.Cancel)
							dialogResult = System.Windows.Forms.DialogResult.Abort;
					}
				}
			}
			else
			{
				ee.Reset();
				thread.Start();
				if (progressMethod != null)
					
					using (ProgressValueArgs args = new ProgressValueArgs(null))
					{
						args.DataObj = ADataObj;
						ret = progressMethod(args);
						if (args.Cancel)
							dialogResult = System.Windows.Forms.DialogResult.Abort;
					}
			}
            if (thread.ThreadState == System.Threading.ThreadState.Running)
                ProgressForm.MsgProgressCommand.PostMessage(CurrentHandle, (IntPtr)ProgressCommand.cmdBreak, IntPtr.Zero);
            
            thread = null;
			return ret;
		}

		/// <summary>
		/// Runs on the dialog thread and holds the mutex for the dialog's whole lifetime. It
		/// creates a form with no progress method, publishes its handle, signals ee, shows the form
		/// modally, then reports a Stop click to the listener and disposes the form.
		/// </summary>
		static void OnThreadStart(object data)
		{


			// The job may already have finished and cleared thread before this thread ran.
			if (thread == null)
				return;

			WindowStopListener wsl = null;

			ThreadStartData threadData = data as ThreadStartData;
			if (threadData != null)
				wsl = threadData.WindowStopListener;

			if (wsl == null)
				wsl = data as WindowStopListener;

			mutex.WaitOne();

			ProgressForm childForm = new ProgressForm(null, null, ProgressForm.Caption);

			cancel = false;
			DialogResult result = DialogResult.None;
			// Reading Handle creates the window on this thread, so messages posted to it are
			// pumped by this thread's ShowDialog loop.
			CurrentHandle = childForm.Handle;
			ee.Set();

			// Checked again because the job can finish while the form is being created.
			if (thread != null)
			{
                childForm.TopMost = true;
                NativeMethods.SendMessage(CurrentHandle, 0x86, (IntPtr)1, IntPtr.Zero);
				result = childForm.ShowDialog(OwnerWindow);
			}
			OwnerWindow = null;
			CurrentHandle = IntPtr.Zero;

			// Only the Cancel result, from the Stop button or Escape, notifies the listener; Abort
			// from cmdBreak and OK from cmdTerminateThread do not.
			if (result == DialogResult.Cancel)
				if (wsl != null)
					wsl.SendStopClickedCommand();
			childForm.Dispose();
			mutex.ReleaseMutex();

		}

		/// <summary>
		/// A maxValue above zero shows the determinate bar, otherwise the marquee. Maximum changes
		/// only when the new value is at least Minimum and differs. pValue must lie within the
		/// bar's range, because the ProgressBar Value setter throws otherwise. Example: (3, 10)
		/// sets Maximum to 10 and Value to 3.
		/// </summary>
		internal void SetProgressValue(int pValue, int maxValue)
		{
			if (maxValue > 0)
			{
				this.progressBar.Visible = true;
				this.marqueeProgressBarControl.Visible = false;
			}
			else
			{
				this.progressBar.Visible = false;
				this.marqueeProgressBarControl.Visible = true;
			}

			if (maxValue >= this.progressBar.Minimum && this.progressBar.Maximum != maxValue)
				this.progressBar.Maximum = maxValue;


			this.progressBar.Value = pValue;
			// Pumps messages so the label and bar repaint while the job holds the UI thread.
			Application.DoEvents();
		}
		#endregion
		/// <summary>
		/// Runs the progress method once, on the UI thread, during the first activation. Setting
		/// DialogResult afterwards ends the modal loop. The activated flag stops re-entry when
		/// DoEvents or a later activation raises this event again.
		/// </summary>
		private void OnProgressFormActivated(object sender, EventArgs e)
		{
			// Published so that ProgressValueArgs.Break and posted updates reach this form.
			ProgressForm.CurrentHandle = this.Handle;
				
			if ((OnProgressMethod != null) && (!activated))
			{
				activated = true;
				Application.DoEvents();
				using (ProgressValueArgs args = new ProgressValueArgs(this))
				{
					args.DataObj = dataObj;
					OnProgressMethod(args);
				}
				DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			ProgressForm.cancel = true;
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// KeyPreview is true, so the form sees Escape before its child controls do.
		/// </summary>
		private void OnFormKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				ProgressForm.cancel = true;
				DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
		}

		/// <summary>
		/// base.WndProc runs first; the custom command is then handled as well.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			if (m.Msg == (int)ProgressForm.MsgProgressCommand)
			{
				ProgressCommand cmd = (ProgressCommand)(int)m.WParam;
				switch (cmd)
				{
					case ProgressCommand.cmdParamChanged:
						if (m.LParam != IntPtr.Zero)
						{
							// lParam is the HGlobal block built by SendParam, and it is freed
							// below only when lParam is non-zero.
							ProgressValueParams val = (ProgressValueParams)Marshal.PtrToStructure(m.LParam, typeof(ProgressValueParams));
							string ss = val.Text;
							// An empty text keeps the current hint.
							if (ss != string.Empty)
							{
								try
								{
									lblHint.Text = ss;
								}
								catch
								{
								}
							}
						    
							if (val.MaxValue > 0)
							{
								progressBar.Maximum = val.MaxValue;
								this.progressBar.Visible = true;
								this.marqueeProgressBarControl.Visible = false;
							}
							else
							{
								this.progressBar.Visible = false;
								this.marqueeProgressBarControl.Visible = true;
							}

							// A Position above Maximum makes the setter throw, and the catch
							// clamps instead. Example: Maximum 10 and Position 15 show 10.
							if (val.Position > 0)
							{
								try
								{
									progressBar.Value = val.Position;
								}
								catch
								{
									progressBar.Value = progressBar.Maximum;
								}
                            }

							// The receiver owns the block, so each posted block is freed here
							// once.
							Marshal.FreeHGlobal(m.LParam);
						}
						break;
					// Posted by ProgressValueArgs.Break; closes the dialog with OK.
					case ProgressCommand.cmdTerminateThread:
						DialogResult = System.Windows.Forms.DialogResult.OK;
						break;
					// Posted by DialogExecuteThread once the job has returned.
					case ProgressCommand.cmdBreak:
						cancel = true;
						DialogResult = System.Windows.Forms.DialogResult.Abort;

						break;
				}
			}
		}

		/// <summary>
		/// Any close sets cancel, so a job still running sees Cancel become true.
		/// </summary>
		private void OnProgressFormClosing(object sender, FormClosingEventArgs e)
		{
			cancel = true;
		}
		#endregion

		#region DesignerFuncs
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelButton = new ObroVik.AddIns.AdxControls.Button();
			this.lblHint = new ObroVik.AddIns.AdxControls.Label();
			this.marqueeProgressBarControl = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(14, 27);
			this.progressBar.Name = "progressBar";
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.Size = new System.Drawing.Size(281, 18);
			this.progressBar.TabIndex = 0;
			this.progressBar.Visible = false;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(111, 53);
			this.cancelButton.ButtonType = AdxControls.ButtonType.AcceptButton;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(84, 24);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Stop";
			this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// lblHint
			// 
			this.lblHint.AutoSize = true;
			this.lblHint.Location = new System.Drawing.Point(15, 8);
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size(66, 15);
			this.lblHint.TabIndex = 2;
			this.lblHint.Text = "Processing...";
			// 
			// marqueeProgressBarControl
			// 
			this.marqueeProgressBarControl.Value = 0;
			this.marqueeProgressBarControl.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.marqueeProgressBarControl.Location = new System.Drawing.Point(13, 27);
			this.marqueeProgressBarControl.Name = "marqueeProgressBarControl";
			this.marqueeProgressBarControl.Size = new System.Drawing.Size(281, 18);
			this.marqueeProgressBarControl.TabIndex = 3;
			this.marqueeProgressBarControl.MarqueeAnimationSpeed = 2000;
			this.marqueeProgressBarControl.Visible = false;
			// 
			// ProgressForm
			// 
			this.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(307, 85);
			this.Controls.Add(this.marqueeProgressBarControl);
			this.Controls.Add(this.lblHint);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ProgressForm";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnProgressFormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal ObroVik.AddIns.AdxControls.Label lblHint;
		/// <summary>
		/// Shares its position with marqueeProgressBarControl; SetProgressValue and WndProc toggle
		/// visibility so only one of them shows.
		/// </summary>
		private System.Windows.Forms.ProgressBar progressBar;
		private ObroVik.AddIns.AdxControls.Button cancelButton;
		private System.Windows.Forms.ProgressBar marqueeProgressBarControl;
		#endregion
	}
}
