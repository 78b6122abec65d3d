using System.Windows.Forms;

namespace ObroVik.AddIns.XL
{
	/// <summary>
	/// This exception is used to alert of potentially harmful situations.
	/// </summary>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinException">Base class for all ObroVik for Excel exceptions</seealso>
	public class EAdxExcelAddinWarning : EAdxExcelAddinException
    {
        /// <summary>
        /// Initializes a new instance of the EAdxExcelAddinWarning class with a specified error message.
        /// </summary>
        public EAdxExcelAddinWarning(string message)
            : base(message)
        {}

        /// <summary>
        /// Initializes a new instance of the EAdxExcelAddinWarning class with a specified error message and errorControl.
        /// </summary>
        public EAdxExcelAddinWarning(string message, Control errorControl)
            : base(message)
        {
            // The control is kept so a handler can point the user at the input that caused the
            // warning; with the one-argument constructor it stays null.
            Control = errorControl;
        }

        public Control Control { get; private set; }
    }
}
