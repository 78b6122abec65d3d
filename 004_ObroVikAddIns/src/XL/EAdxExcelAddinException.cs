using System;
using System.Runtime.Serialization;

namespace ObroVik.AddIns.XL
{
	/// <summary>
	/// Base class for all ObroVik for Excel exceptions
	/// </summary>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinAbortException">Abort refers to the abnormal termination of a program, typically as the result of a serious error</seealso>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinError">Error signals that satisfaction is likely not possible</seealso>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinWarning">Warning signals possible problems in future</seealso>
	[Serializable()]
	public class EAdxExcelAddinException : ApplicationException
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public EAdxExcelAddinException()
		{
		}

	    /// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="message"><see cref="ApplicationException"/></param>
		public EAdxExcelAddinException(string message)
			:
				base(message)
			{
			}
		/// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="message"><see cref="ApplicationException"/></param>
		/// <param name="inner"><see cref="ApplicationException"/></param>
		public EAdxExcelAddinException(string message, System.Exception inner)
			:
				base(message, inner)
		{
		}

		/// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="info"><see cref="ApplicationException"/></param>
		/// <param name="context"><see cref="ApplicationException"/></param>
		protected EAdxExcelAddinException(SerializationInfo info,
			StreamingContext context)
			:
				base(info, context)
		{
		}
	}
}
