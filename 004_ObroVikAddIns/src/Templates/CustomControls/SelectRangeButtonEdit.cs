/*
 * A text box with buttons for entering an Excel range address, which validates the typed address
 * after a short pause and marks bad ones with an error frame. Typing raises TextChanged, and
 * onTextChanged trims the text, stores it in rangeAddress, raises AddressChanged and restarts a
 * one-second timer through checkAsync. When the timer ticks, check resolves the address through
 * adxRangeUtils, can select the range in Excel while keeping focus and caret, releases the COM
 * object and sets ErrorFrame. Setting RangeAddress or calling
 * SetValidRangeAddressTextWithoutEvents changes the text with enableEvents off, so neither
 * AddressChanged nor validation runs.
 */
using ObroVik.AddIns.AdxControls;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Templates.Localization;
using ObroVik.AddIns.XL;
using Microsoft.Office.Interop.Excel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ObroVik.AddIns.Templates.CustomControls {
    [ComVisible(false)]
    public class SelectRangeButtonEdit : ObroVik.AddIns.AdxControls.TextBox {
        /// <summary>
        /// Last trimmed text seen by onTextChanged; the new text is compared against it to decide
        /// whether the address really changed.
        /// </summary>
        private string rangeAddress = String.Empty;
        /// <summary>
        /// Debounce timer, created lazily in checkAsync and set back to null in check, so null
        /// means no validation is pending.
        /// </summary>
        private System.Windows.Forms.Timer checkTimer = null;
        private bool selectRangeButtonVisible = true;
        private ObroVik.AddIns.AdxControls.Button selectRangeButton = null;
        private ObroVik.AddIns.AdxControls.Button autoExpandButton = null;
        /// <summary>
        /// When false, text changes still update rangeAddress but raise no AddressChanged and start
        /// no validation.
        /// </summary>
        private bool enableEvents = true;
        private bool errorFrame = false;
        private bool checkRangeAddress = false;
        private bool selectRange = false;

        [Category("Custom")]
        public event Action<object, string> AddressChanged;
        [Category("Custom")]
        public event EventHandler ButtonClick;
        [Category("Custom")]
        public event ButtonClickEventHandler ButtonClickExt;
        [Category("Custom")]
        public event TextChangingEventHandler BeforeValidate;
        [Category("Custom")]
        public event EventHandler AfterValidate;

        [Browsable(false)]
        public bool ErrorFrame {
            get { return errorFrame; }
            set {
                if (errorFrame != value) {
                    errorFrame = value;
                    // Only a real change touches ErrorMode, so setting the same value again does
                    // not re-apply the frame.
                    ErrorMode = errorFrame ? TextBoxErrorMode.ErrorFrame : TextBoxErrorMode.None;
                }
            }
        }

        [Browsable(false)]
        public string RangeAddress {
            get { return rangeAddress; }
            set {
                // Storing the value before Text means onTextChanged finds no difference for an
                // equal string; with events off it only copies the trimmed text back.
                rangeAddress = value;
                enableEvents = false;
                Text = rangeAddress;
                enableEvents = true;
            }
        }

        [Browsable(true)]
        public bool CheckRangeAddress {
            get { return checkRangeAddress; }
            set {
                if (checkRangeAddress == value) {
                    return;
                }
                checkRangeAddress = value;
            }
        }

        [Browsable(true)]
        public bool SelectRange {
            get { return selectRange; }
            set {
                if (selectRange == value) {
                    return;
                }
                selectRange = value;
            }
        }

        [Category("Custom")]
        [Browsable(true)]
        public bool SelectRangeButtonVisible {
            get { return selectRangeButtonVisible; }
            set {
                if (selectRangeButtonVisible == value) {
                    return;
                }
                selectRangeButtonVisible = value;
                selectRangeButton.Visible = selectRangeButtonVisible;
            }
        }

        [Browsable(false)]
        public bool EnableEvents {
            get { return enableEvents; }
            set {
                if (enableEvents == value) {
                    return;
                }
                enableEvents = value;
            }
        }

        /// <summary>
        /// The previous EnableEvents value is restored in finally, so an exception from a
        /// TextChanged handler or a nested call leaves the flag as it was.
        /// </summary>
        public void SetValidRangeAddressTextWithoutEvents(string value) {
            var currentEnableEvents = EnableEvents;
            EnableEvents = false;
            try {
                Text = value;
            } finally {
                EnableEvents = currentEnableEvents;
            }
        }

        public SelectRangeButtonEdit()
            : base() {
            initSelectRangeButton();
            // Text changes are watched on the outer control, while the Alt+Up shortcut is hooked
            // on InnerTextBox.
            TextChanged += onTextChanged;
            InnerTextBox.KeyDown += onKeyDown;
        }

        private void onKeyDown(object sender, KeyEventArgs e) {
            // Alt+Up works as a keyboard shortcut for the select-range button, raising the same
            // two events with index 0.
            if (e.Alt && e.KeyCode == Keys.Up) {
                if (ButtonClick != null) {
                    ButtonClick(this, e);
                }
                if (ButtonClickExt != null) {
                    ButtonClickExt(this, new ButtonClickEventArgs(0));
                }
            }
        }

        private void initSelectRangeButton() {
            selectRangeButton = new ObroVik.AddIns.AdxControls.Button() {
                ButtonType = ButtonType.ToolbarButton,
                Image = DPIImages.SelectRange
            };
            selectRangeButton.Click += onSelectRangeButtonClick;
            selectRangeButton.SetTooltip(ui.buttonSelectRangeTooltip);
            Buttons.Add(selectRangeButton);
            selectRangeButton.Visible = selectRangeButtonVisible;
        }

        private void initAutoExpandButton() {
            autoExpandButton = new ObroVik.AddIns.AdxControls.Button() {
                ButtonType = ButtonType.ToolbarButton,
                Image = DPIImages.SelectRange
            };
            autoExpandButton.Click += onAutoExpandButtonClick;
            autoExpandButton.SetTooltip(ui.buttonSelectRangeTooltip);
            Buttons.Add(autoExpandButton);
        }

        private void onSelectRangeButtonClick(object sender, EventArgs e) {
            if (ButtonClick != null) {
                ButtonClick(this, e);
            }
            if (ButtonClickExt != null) {
                ButtonClickExt(this, new ButtonClickEventArgs(0));
            }
        }

        private void onAutoExpandButtonClick(object sender, EventArgs e) {
            if (ButtonClickExt != null) {
                // Index 1 tells ButtonClickExt handlers the click came from the auto-expand button
                // rather than the select-range button, which passes 0.
                ButtonClickExt(this, new ButtonClickEventArgs(1));
            }
        }

        private void onTextChanged(object sender, EventArgs e) {
            bool textChanged = false;
            // Trailing spaces are trimmed, so "A1 " and "A1" count as the same address.
            string textToCheck = Text.TrimEnd();
            if (textToCheck != rangeAddress) {
                if (enableEvents && AddressChanged != null) {
                    AddressChanged(this, textToCheck);
                }
                textChanged = true;
            }
            rangeAddress = textToCheck;
            // Any edit clears the error frame; it can only come back after the delayed check.
            ErrorFrame = false;
            if (textChanged && enableEvents) {
                checkAsync();
            }
        }

        private void checkAsync() {
            // Stopping and restarting one timer debounces typing: each keystroke pushes validation
            // another 1000 ms out, so it runs once after the user pauses.
            if (checkTimer != null) {
                checkTimer.Stop();
            }
            if (checkTimer == null) {
                checkTimer = new System.Windows.Forms.Timer();
                checkTimer.Tick += check;
            }
            checkTimer.Interval = 1000;
            checkTimer.Start();
        }

        private void check(object sender, EventArgs e) {
            // The timer is discarded on each tick, so the next text change creates a fresh one.
            checkTimer.Stop();
            checkTimer = null;
            if (InvokeRequired) {
                Invoke(new Action<object, EventArgs>(check), sender, e);
                return;
            }
            // Without an Excel application there is nothing to resolve against, so the frame stays
            // as onTextChanged left it, cleared.
            if (adxExcelUtils.Application == null) {
                return;
            }
            if (BeforeValidate != null) {
                // Handlers get the address as both old and new text; setting Cancel skips
                // validation, clears the frame and raises no AfterValidate.
                var args = new TextChangingEventArgs(rangeAddress, rangeAddress);
                BeforeValidate(this, args);
                if (args.Cancel) {
                    ErrorFrame = false;
                    return;
                }
            }
            bool rangeIsValid = false;
            // An empty address is never resolved and counts as invalid, so a blank box shows the
            // error frame.
            if (!string.IsNullOrEmpty(rangeAddress)) {
                Range range = null;
                // Any exception while resolving or selecting is swallowed and leaves rangeIsValid
                // false, so a failure just shows the error frame.
                try {
                    range = adxRangeUtils.RangeByAddressLocal(rangeAddress);
                    if (range != null) {
                        rangeIsValid = true;
                        if (selectRange) {
                            // Selecting a range in Excel can move focus to the sheet, so the caret
                            // position and focus are saved first and restored afterwards.
                            var selectionStart = SelectionStart;
                            var wasFocused = Focused || InnerTextBox.Focused;
                            range.Select();
                            if (wasFocused) {
                                Focus();
                            }
                            SelectionStart = selectionStart;
                        }
                    }
                } catch (Exception) {
                } finally {
                    if (range != null) {
                        // The COM Range is released whether or not resolving or selecting
                        // succeeded.
                        adxUtils.ReleaseComObject(range);
                    }
                    range = null;
                }
            }
            if (!rangeIsValid) {
                ErrorFrame = true;
            } else {
                ErrorFrame = false;
            }
            // AfterValidate fires after every check that reaches this point, whether the address
            // was valid or not.
            if (AfterValidate != null) {
                AfterValidate(this, new EventArgs());
            }
        }
    }
}
