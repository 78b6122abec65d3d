/*
 * Draws a segmented step bar across the header of a given control, plus a thin rule along its
 * bottom edge. The control's paint handler forwards its PaintEventArgs to OnPaint. The header
 * width is split into intSteps equal dashes separated by lineSpaces pixels; the first LineStep
 * dashes use the step colour and the rest use linesColor. The public setters store the new value
 * and invalidate the control so it repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class StepsPainter
    {
        #region Constructors

        /// <summary>
        /// Y coordinate of the header line. The constructor scales this default once through
        /// UpdateDPI, but a value assigned via HeaderHeight is stored as given.
        /// </summary>
        int headerHeight = 59;
        int linesOffset = 6;
        /// <summary>
        /// Gap between dashes, scaled through DPIUtils in the constructor; it is also the space
        /// length in the dash pattern.
        /// </summary>
        int lineSpaces = 2;

        Color linesColor = Color.FromArgb(221, 221, 221);
        Color linesColorStep = Color.FromArgb(69, 130, 191);

        int intHaderLineStep = 1;
        /// <summary>
        /// Unlike the other setters, assigning LineStep does not invalidate the control, so the
        /// change appears only at the next repaint.
        /// </summary>
        public int LineStep { get { return intHaderLineStep; } set { intHaderLineStep = value; } }

        int intSteps = 2;
        bool boHeaderLineVisible = true;
        Control _userControl;

        public Control PaintControl
        {
            get { return _userControl; }
            set { _userControl = value; }
        }

        public StepsPainter(Control userControl, int intHaderLineStep, int intSteps, bool isHeaderLineVisible = true)
        {
            lineSpaces = DPIUtils.GetSizeFromDpiInt(lineSpaces);

            this.intHaderLineStep = intHaderLineStep;
            this.intSteps = intSteps;
            boHeaderLineVisible = isHeaderLineVisible;

            _userControl = userControl;
            UpdateDPI();
        }
        #endregion

        #region Public

        public int HeaderHeight
        {
            get { return headerHeight; }
            set
            {
                headerHeight = value;
                _userControl.Invalidate(false);
            }
        }
        public int LinesOffset
        {
            get { return linesOffset; }
            set
            {
                linesOffset = value;
                _userControl.Invalidate(false);
            }
        }
        public Color LinesColor
        {
            get { return linesColor; }
            set
            {
                linesColor = value;
                _userControl.Invalidate(false);
            }
        }

        #endregion

        void UpdateDPI()
        {
            headerHeight = DPIUtils.GetSizeFromDpiInt(headerHeight);
        }

        public void OnPaint(PaintEventArgs e)
        {
            Pen penLight = new Pen(linesColor);
            Pen penGrey = new Pen(linesColor);
            Pen penBlue = new Pen(linesColorStep);

            // intSteps must be non-zero because it divides here. Example: width 300, offset 6, gap
            // 2 and three steps give (300 - 12 - 4) / 3 = 94 by integer division.
            int dashLength = Convert.ToInt32((_userControl.Width - (linesOffset * 2) - (lineSpaces * (intSteps - 1))) / intSteps);

            penBlue.DashPattern = new float[] { dashLength, lineSpaces };
            penGrey.DashPattern = new float[] { dashLength, lineSpaces };

            // With those numbers the header ends at 6 + 282 + 4 = 292, and the integer remainder
            // stays blank on the right.
            int intLinesEndPoint = linesOffset + (dashLength * intSteps) + (lineSpaces * (intSteps - 1));

            if (boHeaderLineVisible)
            {
                // Header blue line
                Point p1 = new Point(linesOffset, headerHeight);
                // End of the blue part covers LineStep dashes and the gaps between them, so
                // LineStep 1 ends at 6 + 94 = 100.
                int XPointP2 = linesOffset + (dashLength * intHaderLineStep) + (lineSpaces * (intHaderLineStep - 1));
                Point p2 = new Point(XPointP2, headerHeight);
                e.Graphics.DrawLine(penBlue, p1, p2);

                // Header grey line
                if (intHaderLineStep < intSteps)
                {
                    // The grey part starts one gap after the blue end, at 102 in the example, and
                    // runs to the header end.
                    p1 = new Point(XPointP2 + lineSpaces, headerHeight);
                    p2 = new Point(intLinesEndPoint, headerHeight);
                    e.Graphics.DrawLine(penGrey, p1, p2);
                }
            }
            // Bottom Line
            e.Graphics.DrawLine(penLight, new Point(linesOffset, _userControl.Height - 1),
                                            new Point(_userControl.Width - linesOffset - 1, _userControl.Height - 1));
            penLight.Dispose();
            penBlue.Dispose();
            penGrey.Dispose();
        }
    }
}
