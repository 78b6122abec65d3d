using System;
using System.Runtime.Serialization;

namespace ObroVik.AddIns.XL
{
	/// <summary>
	/// This exception is used when an Excel add-in unable to accomplish the assigned task.
	/// </summary>
	/// <seealso cref="ObroVik.Addins.Common.XL.EAdxExcelAddinException">Base class for all ObroVik for Excel exceptions</seealso>
	[Serializable()]
	public class EAdxExcelAddinError : EAdxExcelAddinException
	{
		/// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="message"><see cref="ApplicationException"/></param>
		public EAdxExcelAddinError(string message)
			:
				base(message)
		{
		}

		/// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="message"><see cref="ApplicationException"/></param>
		/// <param name="inner"><see cref="ApplicationException"/></param>
		public EAdxExcelAddinError(string message, System.Exception inner)
			:
				base(message, inner)
		{
		}

		/// <summary>
		/// <see cref="ApplicationException"/>
		/// </summary>
		/// <param name="info"><see cref="ApplicationException"/></param>
		/// <param name="context"><see cref="ApplicationException"/></param>
		protected EAdxExcelAddinError(SerializationInfo info,
			StreamingContext context)
			:
				base(info, context)
		{
		}

	}
}
