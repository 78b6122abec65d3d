using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common.XL {
    /// <summary>
    /// A helper class for checking and creating Excel cell error values.
    /// </summary>
    [ComVisible(false)]
    public static class CellValue {
        /// <summary>
        /// Checks whether a value is a Excel error or not..
        /// </summary>
        /// <param name="value">An object containing a value to check.</param>
        /// <returns>
        /// <c>true</c>  value is a Excel error; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsError(object value) {
            // Cell numbers arrive as double, and a VT_ERROR variant is marshalled to a boxed int.
            // Any int is therefore taken as an error code.
            return (value is int);
        }

        /// <summary>
        /// Checks whether a value is a Excel error or not: value is <paramref name="errorNum"/>.
        /// </summary>
        /// <param name="value">An object containing a value to check.</param>
        /// <param name="errorNum">
        /// One of Excel defined error constant that is checked to be an object value.
        /// </param>
        /// <returns>
        /// <c>true</c>  value is <paramref name="errorNum"/>; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsError(object value, CVErrorNum errorNum) {
            // The cast runs only after the type test, so a non-int value returns false without an
            // exception.
            return (value is int && (int)errorNum == (int)value);
        }

        /// <summary>
        /// Checks whether a value a <c>#N/A</c> error or not: value is <c>xlErrNA</c>.
        /// </summary>
        public static bool IsNa(object value) {
            return IsError(value, CVErrorNum.xlErrNA);
        }

        /// <summary>
        /// Gets an ErrorWrapper with the specified CVErrorNum.
        /// </summary>
        /// <param name="errorNum">The Excel error number you want to convert to Excel value.</param>
        /// <returns>This method returns an ErrorWrapper set to the specified CVErrorNum.</returns>
        public static ErrorWrapper CVError(CVErrorNum errorNum) {
            // http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.errorwrapper(v=vs.71).aspx
            return new ErrorWrapper((int)errorNum);
        }
    }
}
