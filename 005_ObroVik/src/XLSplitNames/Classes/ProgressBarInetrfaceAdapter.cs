using DevExpress.XtraEditors;

namespace ObroVik.AddIns.XLSplitNames.Classes
{
    /// <summary>
    /// Lets code that reports progress through IProgressControl drive a DevExpress progress bar
    /// without depending on the control type.
    /// </summary>
    public class ProgressBarInetrfaceAdapter : IProgressControl
    {
        private ProgressBarControl progressBar; //progress bar instance
        /// <summary>
        /// ProgressBarInetrfaceAdapter constructor
        /// </summary>
        /// <param name="AProgressBar"></param>
        public ProgressBarInetrfaceAdapter(DevExpress.XtraEditors.ProgressBarControl AProgressBar)
        {
            // The bar is stored as given; every member reads or writes it directly, so it must be
            // set before any member is used.
            progressBar = AProgressBar;
        }

        //property to get or set minimum
        public int Minimum
        {
            get { return progressBar.Properties.Minimum; }
            set { progressBar.Properties.Minimum = value; }
        }
        public int Maximum
        {
            get { return progressBar.Properties.Maximum; }
            set { progressBar.Properties.Maximum = value; }
        }
        //property to get or set current position
        public int Position
        {
            get { return progressBar.Position; }
            // Position is set on the control itself, while the range and step live in its
            // Properties object.
            set { progressBar.Position = value; }
        }

        //property to get or set step
        public int Step
        {
            get { return progressBar.Properties.Step; }
            set { progressBar.Properties.Step = value; }
        }
        //method to perform step
        public void PerformStep()
        {
            // Advances Position by Step, within the Minimum and Maximum set through this adapter.
            progressBar.PerformStep();
        }
    }
}
