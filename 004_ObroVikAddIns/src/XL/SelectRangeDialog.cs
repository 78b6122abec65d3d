/*
 * Wraps Excel's Application.InputBox in range-picking mode as a designer component. Show maps an
 * Options flag set onto the boolean properties and calls the full ShowDialog overload. The shorter
 * overloads also end there. ShowDialog expands the starting range with GetExpandedRange, places
 * the box by explicit point or under a control, and may install a window hook and a polling timer
 * around the blocking InputBox call. Afterwards it undoes those side effects, expands the chosen
 * range again and raises RangeSelected. The per-call state (parentForm, messageHook,
 * selectedRange) is reset on each ShowDialog call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.Windows.Hooks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ObroVik.AddIns.XL
{
    using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
    /// <summary>
    /// Defines Excel worksheet range selection controls.
    /// Allows end users to configure display of Excel nuy programmable range selection dialog.
    /// </summary>
    [ToolboxItem(true), DesignTimeVisible(true)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public sealed class SelectRangeDialog : Component
    {
        /// <summary>
        /// Bit flags read only by Show; each flag switches on the property of the same name, and
        /// values may be combined, e.g. 1 | 32 = 33 sets AutoExpandRange and ExcludeHeaderRow.
        /// </summary>
        [Flags]
        public enum Options
        {
            AutoExpandRange = 1,
            ExcludeBoundingBlankCells = 2,
            IncludeListObjectHeaderRow = 4,
            HideActiveForm = 16,
            ExcludeHeaderRow = 32,
            ForceExpandRange = 64,
        }

        /// <summary>
        /// Result of the last ShowDialog call; set to null at the start of each call and left null
        /// on Cancel.
        /// </summary>
        private Excel.Range selectedRange = null;

        /// <summary>
        /// Installed only when ShowDialog gets a non-zero owner window, and disposed in its finally
        /// block.
        /// </summary>
        private CustomHook messageHook = null;
        const string msgWarningInputBoxFailed = @"Application.InputBox has returned value of unexpected type.";
        /// <summary>
        /// The form active when ShowDialog started; read by the timer callback and cleared once the
        /// dialog returns.
        /// </summary>
        Form parentForm = null;

        /// <summary>
        /// Returns the picked range, or null if the user cancelled. Because each property is
        /// assigned from its flag, ExcludeHeaderRow ends up false here unless
        /// Options.ExcludeHeaderRow is passed, overriding the constructor's true.
        /// </summary>
        public static Excel.Range Show(Excel.Range range, string prompt, string caption, IntPtr ownerWindow, Options options)
        {
            var result = (Excel.Range)null;
            using (var dialog = new SelectRangeDialog())
            {
                dialog.AutoExpandRange = (options & Options.AutoExpandRange) == Options.AutoExpandRange;
                dialog.ForceExpandRange = (options & Options.ForceExpandRange) == Options.ForceExpandRange;
                dialog.ExcludeBoundingBlankCells =
                    (options & Options.ExcludeBoundingBlankCells) == Options.ExcludeBoundingBlankCells;
                dialog.IncludeListObjectHeaderRow =
                    (options & Options.IncludeListObjectHeaderRow) == Options.IncludeListObjectHeaderRow;
                dialog.HideActiveForm = (options & Options.HideActiveForm) == Options.HideActiveForm;
                dialog.ExcludeHeaderRow = (options & Options.ExcludeHeaderRow) == Options.ExcludeHeaderRow;

                // No underlying control is passed, so the box uses Excel's default position.
                if (dialog.ShowDialog(range, prompt, caption, null, ownerWindow) == DialogResult.OK)
                {
                    result = dialog.GetSelectedRange();
                }
            }

            return result;
        }

        public SelectRangeDialog()
            : base()
        {
            this.AutoExpandRange = false;
            this.ExcludeBoundingBlankCells = false;
            this.IncludeListObjectHeaderRow = false;
            this.HideActiveForm = false;
            // Only ExcludeHeaderRow starts true, matching its DefaultValue attribute;
            // ForceExpandRange and ExcludeFilteredHeader keep the bool default false.
            this.ExcludeHeaderRow = true;
        }

        /// <summary>
        /// Indicates whether to expand range on top or sides. Range expands to nearest cell with data surrounded by empty cells.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoExpandRange { get; set; }

        /// <summary>
        /// In contrast to AutoExpandRange, ForceExpandRange expands to the nearest cell with data even if the data is not surrounded by empty cells.
        /// </summary>
        [DefaultValue(false)]
        public bool ForceExpandRange { get; set; }

        /// <summary>
        /// Indicates whether to exclude empty cells on left, right, and below the range (only cells with data will be selected).
        /// </summary>
        [DefaultValue(false)]
        public bool ExcludeBoundingBlankCells { get; set; }

        /// <summary>
        /// Indicates whether to exclude data in list object header from expanded range (range integrity is maintained). Applies only if list objects are supported.
        /// </summary>
        [DefaultValue(false)]
        public bool IncludeListObjectHeaderRow { get; set; }

        /// <summary>
        /// Indicates whether to exclude table header (top row).
        /// </summary>
        [DefaultValue(true)]
        public bool ExcludeHeaderRow { get; set; }

        /// <summary>
        /// Indicates whether to exclude filtered out rows from selection (to show this range, the filter must be removed).
        /// </summary>
        [DefaultValue(false)]
        public bool ExcludeFilteredHeader { get; set; }

        /// <summary>
        /// Indicates whether to hide form that is under SelectRangeDialog.
        /// </summary>
        [DefaultValue(false)]
        public bool HideActiveForm { get; set; }

        /// <summary>
        /// Gets or sets the text that is displayed in the title bar of the dialog box.
        /// </summary>
        [Localizable(true)]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets text to display as a prompt, within document.
        /// </summary>
        [Localizable(true)]
        public string Prompt { get; set; }

        /// <summary>
        /// Gets selected range.
        /// </summary>
        /// <returns>Instance of Excel.Range.</returns>
        public Excel.Range GetSelectedRange()
        {
            return selectedRange;
        }

        /// <summary>
        /// Creates at most one WH_CALLWNDPROC hook per dialog; later calls do nothing until
        /// DisposeHook clears the field.
        /// </summary>
        private void CreateHook(IntPtr ownerWindow)
        {
            if (this.messageHook == null)
            {
                this.messageHook = new CustomHook(NativeMethods.HookType.WH_CALLWNDPROC);
                // Runs for window messages seen by the hook while the InputBox is open. When a
                // WM_ENABLE message reaches a window other than the owner, it checks the window's
                // class name.
                this.messageHook.OnCallHook += delegate(IntPtr wParam, IntPtr lParam, ref bool handled)
                {
                    if (lParam != IntPtr.Zero)
                    {
                        NativeMethods.CWPSTRUCT msg = new NativeMethods.CWPSTRUCT();
                        msg = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));
                        // WM_ENABLE
                        if (msg.message == 0x000A
                            && msg.hWnd != ownerWindow)
                        {
                            // Windows whose class name is XLMAIN are disabled again right away, so
                            // they stay disabled while the box is shown.
                            string className = NativeMethods.GetClassName(msg.hWnd);
                            if (className == "XLMAIN")
                                NativeMethods.EnableWindow(msg.hWnd, false);
                        }
                    }

                    // handled is never set, so every message continues through the normal chain.
                    return 0;
                };

            }
        }

        /// <summary>
        /// Cleanup hook.
        /// </summary>
        private void DisposeHook()
        {
            if (this.messageHook != null)
            {
                this.messageHook.Dispose();
                this.messageHook = null;
            }
        }

        /// <summary>
        /// Shows the range selection dialog.
        /// </summary>
        public DialogResult ShowDialog(Excel.Range range)
        {
            return this.ShowDialog(range, null, null, null);
        }

        public DialogResult ShowDialog(Excel.Range range, Control AUnderControl)
        {
            return this.ShowDialog(range, null, null, AUnderControl);
        }

        public DialogResult ShowDialog(Excel.Range range, string prompt, string title,
            Control AUnderControl)
        {
            return this.ShowDialog(range, prompt, title, AUnderControl, System.IntPtr.Zero);
        }

        public DialogResult ShowDialog(Excel.Range range, string prompt, string title,
            Control AUnderControl, IntPtr ownerWindow)
        {
            return this.ShowDialog(range, prompt, title, AUnderControl, ownerWindow, true);
        }

        public DialogResult ShowDialog(Excel.Range range, string prompt, string title,
            Control AUnderControl, IntPtr ownerWindow, bool absoluteReference)
        {
            return this.ShowDialog(range, prompt, title, AUnderControl, ownerWindow, absoluteReference, Point.Empty);
        }

        /// <summary>
        /// Full overload that all other entry points reach. Defaults from the chain are
        /// absoluteReference true and an empty location. It returns OK with GetSelectedRange set,
        /// returns Cancel with it null, or throws when the InputBox result is neither a range nor
        /// false.
        /// </summary>
        public DialogResult ShowDialog(Excel.Range range, string prompt, string title,
            Control AUnderControl, IntPtr ownerWindow, bool absoluteReference, Point location)
        {
            var result = DialogResult.Cancel;
            // Captured before the InputBox so the finally block can restore the form's visibility
            // and focus.
            parentForm = Form.ActiveForm;
            selectedRange = null;
            // The window focused before the dialog, so focus can be handed back once the box
            // closes.
            IntPtr activeHandle = NativeMethods.GetFocus();
            Timer hideFormTimer = null;
            object resultValue = null;
            var prevCursor = adxExcelUtils.Application.Cursor;
            if (ownerWindow != IntPtr.Zero) this.CreateHook(ownerWindow);

            try
            {
                // With no range given, the current Excel selection seeds the default text; if that
                // is not a range either, the box opens empty via Type.Missing.
                var range2 = range ?? (adxExcelUtils.Application.Selection as Excel.Range);
                if (range2 != null) range2 = this.GetExpandedRange(range2);
                object rangeAddress = range2 == null ? Type.Missing
                    : adxRangeUtils.GetLocalAddress(range2, absoluteReference, false);

                var inputBoxPrompt = prompt ?? this.Prompt;
                var inputBoxTitle = title ?? this.Title;
                var xParam = (object)Type.Missing;
                var yParam = (object)Type.Missing;

                // Position priority is an explicit location, then a spot under AUnderControl, else
                // Excel's own default placement.
                if (!location.IsEmpty)
                {
                    xParam = location.X;
                    yParam = location.Y;
                }
                else if (AUnderControl != null)
                {
                    var point = CalcPositionUnderControl(AUnderControl);
                    xParam = point.X;
                    yParam = point.Y;
                }

                // Returns null unless HideActiveForm is set and an active form exists.
                hideFormTimer = CreateAndStartTimer();
                adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlDefault;
                // Type 8 makes Excel's InputBox return a Range for a valid reference, or false
                // when the user cancels. The call blocks until the box closes.
                resultValue = adxExcelUtils.Application.InputBox(inputBoxPrompt, inputBoxTitle,
                    rangeAddress, xParam, yParam, Type.Missing, Type.Missing, 8);
            }
            finally
            {
                // Cleanup runs even if InputBox throws. It restores the cursor, removes the hook
                // and timer, and shows the parent form again in case the timer hid it.
                adxExcelUtils.Application.Cursor = prevCursor;
                DisposeHook();

                if (hideFormTimer != null)
                    hideFormTimer.Dispose();
                if (parentForm != null)
                {
                    parentForm.Visible = true;
                    NativeMethods.SetFocus(activeHandle);
                    // For a modal parent, every top-level XLMAIN window is disabled so the form
                    // keeps blocking Excel as before the box was shown.
                    if (parentForm.Modal)
                    {
                        NativeMethods.EnumlWindows(
                            NativeMethods.GetDesktopWindow(),
                            "XLMAIN",
                            delegate(IntPtr xlHandle) {
                                NativeMethods.EnableWindow(xlHandle, false);
                                return true; }
                            );
                    }
                    parentForm = null;
                }
            }

            // The chosen range is passed through GetExpandedRange again, so the expansion options
            // also apply to what the user typed or selected.
            if (resultValue is Excel.Range)
            {
                this.selectedRange = resultValue as Excel.Range;
                this.selectedRange = this.GetExpandedRange(this.selectedRange);
                result = DialogResult.OK;
            }
            else if (resultValue is bool && !(bool)resultValue)
            {
                this.selectedRange = null;
                result = DialogResult.Cancel;
            }
            else
            {
                // Any other return type from InputBox is reported as an exception rather than
                // treated as Cancel.
                throw new EAdxExcelAddinException(SelectRangeDialog.msgWarningInputBoxFailed);
            }

            if (result == DialogResult.OK)
                this.OnRangeSelected();

            return result;
        }

        /// <summary>
        /// Occurs when range was selected by user.
        /// </summary>
        public event EventHandler RangeSelected;

        /// <summary>
        /// Raises RangeSelected event.
        /// </summary>
        private void OnRangeSelected()
        {
            if (RangeSelected != null)
                RangeSelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Create and start timer which inspect window, which activate. 
        /// If active wind is Excel, Method hide under form.
        /// </summary>
        private Timer CreateAndStartTimer()
        {
            Timer timer = null;
            // The timer's Elapsed handler checks the active window every 50 ms.
            // SynchronizingObject marshals each tick onto the parent form's UI thread, where it
            // may set Visible.
            if (this.HideActiveForm && parentForm != null)
            {
                timer = new Timer(50);
                timer.Elapsed += new ElapsedEventHandler(hideFormTimer_Elapsed);
                timer.SynchronizingObject = parentForm;
                timer.Start();
            }
            return timer;
        }

        /// <summary>
        /// Check active window, and try to hide under form.
        /// </summary>
        private void hideFormTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // When the active window's class matches this name, polling stops after one hit and
            // the parent form is hidden.
            if (String.Equals(NativeMethods.GetClassName(NativeMethods.GetActiveWindow()),
                "bosa_sdm_XL9", StringComparison.InvariantCultureIgnoreCase))
            {
                (sender as Timer).Stop();

                if (this.HideActiveForm && parentForm != null)
                    parentForm.Visible = false;
            }
        }

        /// <summary>
        /// Applies the expansion options in a fixed order: force-expand, auto-expand, then trim
        /// blank edges. If adxRangeUtils.IsFinal reports the range as final, it is returned
        /// unchanged.
        /// </summary>
        public Excel.Range GetExpandedRange(Excel.Range range)
        {
            Excel.Range result = range;
            if (adxRangeUtils.IsFinal(range))
            {
                return result;
            }

            // Replaces the range with the first cell of the used range found from it. The
            // temporary COM object is released once that cell is taken.
            if (this.ForceExpandRange)
            {
                var usedRange = adxRangeUtils.GotoUsedRange(range);
                result = adxRangeUtils.GetFirstCell(usedRange);
                adxUtils.ReleaseComObject(usedRange);
            }
            // Runs after force-expansion, so it starts from that first cell when both options are
            // on.
            if (this.AutoExpandRange)
            {
                result =
                    adxRangeUtils.ExpandRange(result, this.IncludeListObjectHeaderRow, this.ExcludeHeaderRow, this.ExcludeFilteredHeader);
            }

            // Trimming is skipped when adxRangeUtils.HasListObject is true for the range.
            if (this.ExcludeBoundingBlankCells && !adxRangeUtils.HasListObject(result))
            {
                result = adxRangeUtils.GetUsedDataRange(result);
            }

            return result;
        }

        /// <summary>
        /// Returns InputBox coordinates that place the box 5 units below the control's bottom-left
        /// corner, relative to Excel's XLDESK window, in points. If XLDESK is not found, the screen
        /// origin is used.
        /// </summary>
        static Point CalcPositionUnderControl(Control Ctrl)
        {
            var location = new Point(0, 0);

            var rectExcel = new NativeMethods.RECT { Left = 0, Right = 0, Bottom = 0, Top = 0 };
            var xlHandle = adxExcelUtils.Application.MainWindowHandle;
            var xlDeskHandle = IntPtr.Zero;
            xlDeskHandle = NativeMethods.FindWindowEx(xlHandle, IntPtr.Zero, "XLDESK", IntPtr.Zero);
            if (xlDeskHandle != IntPtr.Zero)
                NativeMethods.GetWindowRect(xlDeskHandle, out rectExcel);

            var unitsInch = new PointF(1, 1);
            var canvas = Ctrl.CreateGraphics();
            try {
                // Pixels per point, taking 72 points per inch. At 96 DPI this gives 96/72 = 1.333.
                unitsInch.X = canvas.DpiX / 72f;
                unitsInch.Y = canvas.DpiY / 72f;
            }
            finally {
                canvas.Dispose();
            }

            var rectCtrl = new NativeMethods.RECT();
            NativeMethods.GetWindowRect(Ctrl.Handle, out rectCtrl);
            // Example at 96 DPI: control left 300 px and XLDESK left 100 px give (300-100)/1.333 =
            // 150. Control bottom 400 px and XLDESK top 100 px give (400-100+5)/1.333 = 228.75,
            // truncated to 228.
            location.X = (int)Math.Truncate((rectCtrl.Left - rectExcel.Left) / unitsInch.X);
            location.Y = (int)Math.Truncate((rectCtrl.Bottom - rectExcel.Top + 5) / unitsInch.Y);
            return location;
        }
    }
}
