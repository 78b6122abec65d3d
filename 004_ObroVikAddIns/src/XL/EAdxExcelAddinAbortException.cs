namespace ObroVik.AddIns.XL
{
	/// <summary>
	/// This exception is used to abort normal execution of an Excel add-in.
	/// </summary>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinException">Base class for all ObroVik for Excel exceptions</seealso>
	public class EAdxExcelAddinAbortException : EAdxExcelAddinException
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EAdxExcelAddinAbortException()
		{
		}
	}
}
