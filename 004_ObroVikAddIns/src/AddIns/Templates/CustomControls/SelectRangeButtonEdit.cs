/*
 * Wraps a DevExpress ButtonEdit as an input for an Excel range address and checks whether that
 * address resolves to a range once typing pauses. A text change trims trailing whitespace and
 * clears the error border. When the text differs from the stored address, it also raises
 * AddressChanged and restarts a one-second timer, provided events are enabled. When the timer
 * fires, check looks up the address through adxRangeUtils, can select the found range, and sets
 * ErrorFrame, which OnPaint draws as a red border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObroVik.AddIns.Common.XL;

namespace AddIns.Templates.CustomControls {
    public class SelectRangeButtonEdit : DevExpress.XtraEditors.ButtonEdit {
        /// <summary>
        /// Receives the sender and the trimmed new text, only when it differs from the stored
        /// address.
        /// </summary>
        public event Action<object, string> AddressChanged;
        private string rangeAddress = string.Empty;
        private Timer checkTimer = null;
        private bool errorFrame = false;
        private bool checkRangeAddress = false;
        private bool selectRange = false;

        bool enableEvents = true;

        [System.ComponentModel.Browsable(false)]
        public bool ErrorFrame {
            get { return this.errorFrame; }
            set {
                if (this.errorFrame != value) {
                    this.errorFrame = value;
                    // Repaints only when the value actually changes, so repeated sets cost
                    // nothing.
                    this.Invalidate(false);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string RangeAddress {
            get { return rangeAddress; }
            set {
                rangeAddress = value;
                // Events are off while Text is assigned, so the resulting TextChanged neither
                // raises AddressChanged nor schedules a check.
                enableEvents = false;
                this.Text = rangeAddress;
                enableEvents = true;
            }
        }
        [System.ComponentModel.Browsable(true)]
        public bool CheckRangeAddress {
            get { return checkRangeAddress; }
            set {
                if (checkRangeAddress == value) {
                    return;
                }

                checkRangeAddress = value;
            }
        }
        [System.ComponentModel.Browsable(true)]
        public bool SelectRange {
            get { return selectRange; }
            set {
                if (selectRange == value) {
                    return;
                }

                selectRange = value;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public bool EnableEvents {
            get { return enableEvents; }
            set {
                if (enableEvents == value) {
                    return;
                }

                enableEvents = value;
            }
        }

        public SelectRangeButtonEdit() {
            this.TextChanged += new EventHandler(OnTextChanged);
        }

        private void OnTextChanged(object sender, EventArgs e) {
            bool check = false;
            // Trailing spaces are ignored, so "A1 " matches a stored "A1" and raises nothing.
            string currentText = this.Text.TrimEnd();
            if(!String.Equals(currentText, rangeAddress)) {
                if (enableEvents && AddressChanged != null) {
                    AddressChanged(this, currentText);
                }
                check = true;
            }
            rangeAddress = currentText;
            // The border is cleared on every edit, so a stale error vanishes while the user types
            // until the next check sets it again.
            this.ErrorFrame = false;
            if (check && enableEvents) {
                this.checkAsync();
            }
        }
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (this.ErrorFrame) {
                Pen pen = new Pen(Color.FromArgb(207, 0, 0));
                // Width and height are reduced by one so the right and bottom edges of the
                // rectangle stay inside the client area.
                e.Graphics.DrawRectangle(pen, new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1));
                pen.Dispose();
            }
        }
        /// <summary>
        /// Debounces the check: each call restarts the 1000 ms interval, so edits at 0, 0.5 and 0.9
        /// s lead to one check at about 1.9 s.
        /// </summary>
        private void checkAsync() {
            if (this.checkTimer != null) {
                this.checkTimer.Stop();
            }
            if (this.checkTimer == null) {
                this.checkTimer = new Timer();
                this.checkTimer.Tick += new EventHandler(this.check);
            }
            this.checkTimer.Interval = 1000;
            this.checkTimer.Start();
        }
        private void check(object sender, EventArgs e) {
            this.checkTimer.Stop();
            // Dropping the timer means the next edit creates a fresh one.
            this.checkTimer = null;
            if (this.InvokeRequired) {
                this.Invoke(new Action<object, EventArgs>(this.check), new object[] { sender, e });
                return;
            }
            // With no application, the check returns early and the border stays as OnTextChanged
            // left it.
            if (adxExcelUtils.Application == null) {
                return;
            }

            bool exists = false;
            if (!String.IsNullOrEmpty(rangeAddress)) {
                Microsoft.Office.Interop.Excel.Range range = null;
                try {
                    range = adxRangeUtils.RangeByAddressLocal(rangeAddress);
                    if (range != null) {
                        exists = true;
                        if (selectRange) {
                            // The caret position is saved before selecting the range and restored
                            // after refocusing, so typing continues where it was.
                            int startPos = this.SelectionStart;
                            range.Select();
                            this.Focus();
                            this.SelectionStart = startPos;
                        }
                    }
                }
                catch (Exception) {
                }
                finally {
                    if (range != null) {
                        // Runs whether or not selection succeeded, so the COM reference is
                        // released on every path.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(range);
                    }
                    range = null;
                }
            }
            if (!exists) {
                this.ErrorFrame = true;
            } else {
                this.ErrorFrame = false;
            }
        }
    }
}
