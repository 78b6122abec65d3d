/*
 * Builds an error for the Excel utilities that carries a numeric code as well as a message. The
 * constructor formats the code and the message into one text and keeps the code for ErrorCode. The
 * class also holds the paired code and message constants that callers use when throwing. The enum
 * overload casts to int and delegates. For example, message "Range reference is not valid!" with
 * code 3 becomes "adxExcelUtils error 3." followed by a blank line and the message.
 */
namespace ObroVik.AddIns.XL
{
    /// <summary>
    /// Base class for all AdxExcelUtils exceptions
    /// </summary>
    public class EAdxExcelUtilsException : EAdxExcelAddinError
    {
        /// <summary>
        /// Returns the code exactly as it was passed; it is not checked against the constants
        /// below.
        /// </summary>
        public int ErrorCode
        {
            get { return FErrorCode; }
        }

        //Error messages and codes for adxExcelUtils class
        private const string ErrMsg_adxExcelUtils = "adxExcelUtils error {0}.\n\n{1}";
        /// <summary>
        /// Codes and messages come in pairs by name; ERRNO_UnhandledExcelError and
        /// ERRNO_AdxExcelUtilsError have no message constant.
        /// </summary>
        public const int ERRNO_UnhandledExcelError = 1;
        public const int ERRNO_ReferenceIsNotValid = 3;
        public const string ERRMSG_ReferenceIsNotValid = "Range reference is not valid!";
        public const int ERRNO_RangeValueArrayLimit = 5;
        public const string ERRMsg_RangeValueArrayLimit = "Setting Value property of Range class failed.\nThe source array of values contain large strings.";
        public const int ERRNO_RangeUnionAreasCountLimit = 7;
        public const string ERRMsg_RangeUnionAreasCountLimit = "Union method of Application class failed.\n Number of areas in the Excel range exceeded the maximum limit.";
        public const int ERRNO_RangeResizeWorksheetRowsCountExceeded = 8;
        public const string ERRMsg_RangeResizeWorksheetRowsCountExceeded = "There is not enough space to insert new rows into the worksheet.";
        public const int ERRNO_RangeOffsetFailed = 9;
        public const string ERRMsg_RangeOffsetFailed = "There is not enough space to move the data within the worksheet.";
        public const int ERRNO_AdxExcelUtilsError = 200;
        public const string ErrMsg_adxExcelUtils_isNotInitialized = "Class adxExcelUtils is not initialized.";
        public const int ERRNO_SpecialCellsMutlipleAreas = 202;
        public const string ERRMsg_SpecialCellsMutlipleAreas = "Execute SpecialCells doesn''t support range with multiple areas!";
        public const int ERRNO_IndexIsOutOfBounds = 204;
        /// <summary>
        /// Callers fill {0} themselves, because the constructor inserts the message as a format
        /// argument verbatim and does not expand braces inside it.
        /// </summary>
        public const string ERRMsg_IndexIsOutOfBounds = "Index {0} is out of bounds";

        private int FErrorCode;

        /// <summary>
        /// <see cref="EAdxExcelAddinError"/>
        /// </summary>
        /// <param name="message"><see cref="EAdxExcelAddinError"/></param>
        /// <param name="errorCode">
        /// Error code (AdxUtils: 200-204, AdxReferencesUtils: 102, 110-112, AdxNamesUtils: 302)
        /// </param>
        public EAdxExcelUtilsException(string message, int errorCode)
            :
                base(string.Format(ErrMsg_adxExcelUtils, errorCode, message))
        {
            FErrorCode = errorCode;
        }

        /// <summary>
        /// eUnionFailed equals 7, so it yields the same ErrorCode as passing
        /// ERRNO_RangeUnionAreasCountLimit directly.
        /// </summary>
        public enum adxExcelUtilsErrorCode
        {
            eUnionFailed = ERRNO_RangeUnionAreasCountLimit
        };

        public EAdxExcelUtilsException(string message, adxExcelUtilsErrorCode errorCode)
            : this(message, (int)errorCode)
        {
        }
    }
}
