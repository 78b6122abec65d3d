/*
 * Hosts a month calendar inside a popup panel and turns its date and key events into two events
 * for the owner: OnSelectedDateChanged when a date is picked, and OnNeedToClose when the popup
 * should shut. The popup closes on Escape, on a selection made with Enter or Space held, or on a
 * second selection inside the system double-click time. CustomMonthCalendar reports its size once
 * its native handle exists so the panel can match it. SelectedDate, MinDate and MaxDate pass
 * straight through to the calendar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.AddIns.AdxControls
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CalendarPopupPanel : UserControl
    {
        private CustomMonthCalendar calendar;

        public event EventHandler OnNeedToClose;

        public event EventHandler OnSelectedDateChanged;

        /// <summary>
        /// Asks the calendar for its size with an unbounded proposal, so the result is the size it
        /// wants rather than one fitted to a limit.
        /// </summary>
        public Size CalenderPreferredSize
        {
            get { return this.calendar.GetPreferredSize(new Size(int.MaxValue, int.MaxValue)); }
        }

        public bool Cancelled = true;

        private bool enterOrSpacePressed;

        /// <summary>
        /// Time of the previous selection. onCalendarDateSelected compares against it to detect a
        /// double click.
        /// </summary>
        private DateTime mouseDownTime = DateTime.Now;

        public DateTime SelectedDate
        {
            get { return this.calendar.SelectionStart; }
            set { this.calendar.SelectionStart = value; }
        }

        public DateTime MinDate
        {
            get { return this.calendar.MinDate; }
            set { this.calendar.MinDate = value; }
        }

        public DateTime MaxDate
        {
            get { return this.calendar.MaxDate; }
            set { this.calendar.MaxDate = value; }
        }

        public CalendarPopupPanel()
        {
            this.initControls();
        }

        private void initControls()
        {
            this.Padding = new Padding(1);
            this.BackColor = Styles.StyleSet.Instance.TextBox.PopupBorderColor;

            // Both the calendar and the panel take their first size from GetPreferredSize.
            // onCalendarAfterHandleCreated corrects the panel once the native control has its real
            // size.
            this.calendar = new CustomMonthCalendar();

            this.calendar.AfterHandleCreated += onCalendarAfterHandleCreated;

            this.calendar.Location = new Point(0, 0);

            this.calendar.Size = this.calendar.GetPreferredSize(new Size(0, 0));
            this.calendar.MaxSelectionCount = 1;

            this.calendar.DateChanged += this.onCalendarDateChanged;
            this.calendar.DateSelected += this.onCalendarDateSelected;

            this.calendar.KeyDown += this.onKeyDown;
            this.calendar.KeyUp += this.onKeyUp;

            this.calendar.Font = Styles.StyleSet.Instance.TextBox.GetFont(Styles.ControlState.Normal);

            this.calendar.ForeColor = Styles.StyleSet.Instance.TextBox.GetForeColor(Styles.ControlState.Normal);

            this.calendar.TitleForeColor =  this.calendar.ForeColor;

            this.Size = this.calendar.GetPreferredSize(new Size(0, 0));
            this.Controls.Add(calendar);
        }

        private void onCalendarDateChanged(object sender, DateRangeEventArgs e)
        {
            // Moves the timestamp an hour into the past. A date change raised before a selection
            // therefore cannot count as the first half of a double click.
            mouseDownTime = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));
        }

        private void onCalendarDateSelected(object sender, DateRangeEventArgs e)
        {
            if (this.OnSelectedDateChanged != null)
                this.OnSelectedDateChanged(this, EventArgs.Empty);

            // A selection made while Enter or Space was down closes the popup. The flag is cleared
            // first so that only one close comes from one key press.
            if (this.enterOrSpacePressed)
            {
                this.enterOrSpacePressed = false;
                if (this.OnNeedToClose != null)
                    this.OnNeedToClose(this, EventArgs.Empty);
            }

            //To handle double clik operation to close popup
            if ((System.DateTime.Now - this.mouseDownTime).TotalMilliseconds <= SystemInformation.DoubleClickTime)
            {
                if (this.OnNeedToClose != null)
                    this.OnNeedToClose(this, EventArgs.Empty);
            }
            // Records this selection so the next one can be timed against it. For example, with a
            // 500 ms double-click time, a selection 300 ms later closes the popup.
            this.mouseDownTime = DateTime.Now;
        }

        private void onCalendarAfterHandleCreated(object sender, CustomMonthCalendarAfterHandleCreatedArgs e)
        {
            // An empty size carries no usable measurement, so the panel keeps its current size.
            if (e.NewSize == Size.Empty)
                return;

            this.Size = e.NewSize;
        }

        private void onKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key clears the flag. A later mouse selection then does not close the
            // popup as if it came from the keyboard.
            this.enterOrSpacePressed = false;
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            // Escape marks the key handled, sets Cancelled and asks to close. The return keeps
            // Escape away from the Enter/Space check below.
            if (e.KeyCode == Keys.Escape)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    this.Cancelled = true;
                }
                if (this.OnNeedToClose != null)
                    this.OnNeedToClose(this, EventArgs.Empty);

                return;
            }
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
            {
                this.enterOrSpacePressed = true;
            }
        }
    }

    public class CustomMonthCalendar : MonthCalendar
    {
        public event EventHandler<CustomMonthCalendarAfterHandleCreatedArgs> AfterHandleCreated;

        public CustomMonthCalendar() : base() { }

        /// <summary>
        /// Raises AfterHandleCreated only after the base handler has run, so the reported Size is
        /// the one the native control settled on.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (this.IsHandleCreated &&  this.AfterHandleCreated != null)
                this.AfterHandleCreated(this, new CustomMonthCalendarAfterHandleCreatedArgs(new Size(this.Size.Width, this.Size.Height)));
        }
    }

    public class CustomMonthCalendarAfterHandleCreatedArgs : EventArgs
    {
        public Size NewSize
        {
            get { return this.newSize; }
            set { this.newSize = value; }
        }

        /// <summary>
        /// Holds the calendar size from handle creation. The constructor always overwrites the
        /// Size.Empty default.
        /// </summary>
        private Size newSize = Size.Empty;

        public CustomMonthCalendarAfterHandleCreatedArgs(Size size)
        {
            this.newSize = size;
        }
    }
}
