using System.Runtime.InteropServices;

namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// This class contains methods for determining a cell value's error state, as well as methods for obtaining a cell value's error number.
    /// </summary>
    [ComVisible(false)]
    public static class CellValue
    {
        /// <summary>
        /// Indicates whether the value of a cell is of the specified error value.
        /// </summary>
        /// <param name="value">A cell value. For example, if the Value property of an Excel Range object is set to CVError(XlCVError.NA()), you can 
        /// determine whether the range's value is of an NA error by calling the CellValue.IsNa(theRange.Value) method.</param>
        /// <returns>True if the value has an error number equal to errorNum; False if the value is not an error or does not equal errorNum.</returns>
        public static bool IsError(object value)
        {
            // An error value read from a cell arrives as an int, so any int value is taken as an
            // error here.
            return value is int;
        }
        /// <summary>
        /// Indicates whether the value of a cell is of the specified error value.
        /// </summary>
        /// <param name="value">A cell value. For example, if the Value of a cell is set to CVError(XlCVError.NA()), you can determine whether the cell
        /// value is NA by testing the value with the method CellValue.IsNA(theRange.Value). </param>
        /// <param name="errorNum">A member of the CVErrorNum enumeration that specifies an error number.</param>
        /// <returns>True if the value has an error number equal to errorNum; False if the value is not an error or does not equal errorNum.</returns>
        public static bool IsError(object value, CVErrorNum errorNum)
        {
            // The value must be an int and equal the given error number.
            return value is int && ((int)errorNum == (int)value);
        }
        /// <summary>
        /// Indicates whether the value is an N/A error.
        /// </summary>
        public static bool IsNa(object value)
        {
            return IsError(value, CVErrorNum.xlErrNA);
        }
        /// <summary>
        /// Converts a CVErrorNum value into an Excel error that can be assigned to a cell.
        /// </summary>
        public static ErrorWrapper CVError(CVErrorNum errorNum)
        {
            // ErrorWrapper makes COM interop pass the number as an error value, which Excel shows
            // as a cell error.
            return new ErrorWrapper((int)errorNum);
        }
    }
}
