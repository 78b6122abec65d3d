/*
 * Pairs each Excel cell error named in the trailing comments with the negative int code for it;
 * ComVisible(false) hides the enum from COM.
 */
using System.Runtime.InteropServices;
using AddinExpress.MSO;

namespace ObroVik.AddIns.Common.XL
{
	[ComVisible(false)]
	public enum CVErrorNum : int 
	{
		xlErrNull = -2146826288,   // #NULL!
		xlErrDiv0 = -2146826281,   // #DIV/0!
		xlErrValue= -2146826273,   // #VALUE!
		xlErrRef  = -2146826265,   // #REF!
		xlErrName = -2146826259,   // #NAME?
		xlErrNum  = -2146826252,   // #NUM!
		xlErrNA   = -2146826246	   // #N/A
	};

}
