namespace ObroVik.AddIns.XL {

	#region usings

	using System;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Reflection;
	using Excel = Microsoft.Office.Interop.Excel;
	using Microsoft.Win32;
	using ObroVik.AddIns.Common;

	#endregion

	#region Application wrapper class

	/// <summary>
	/// This class provides access to the Excel Application object and its properties and methods
	/// </summary>
	public sealed class adxExcelUtils {
		#region public constants
		/// <summary>
		/// This constant is for the Main Excel Window Class
		/// </summary>
		public const string EXCEL_MAIN_WINDOW_CLASS = "XLMAIN";
		/// <summary>
		/// The executable Excel main file name
		/// </summary>
		public const string EXCEL_EXE_NAME = "Excel.exe";
		/// <summary>
		/// This constant is for the English US (1033) Excel LCID value
		/// </summary>
		public const int ENGLISH_US_LCID = 1033;
		#endregion

		#region instance fields
		private Excel._Application _excelApp;
		private CultureInfo _excelCulture;
		private CultureInfo _englishCulture;
		private ExcelVersion _appVersion;
		#endregion

		#region static fields
		/// <summary>
		/// This static field is for the global Excel Application object
		/// </summary>
		private static adxExcelUtils _Application;
		/// <summary>
		/// The English US culture, for late-bound calls that must not depend on the UI language
		/// </summary>
		public static readonly CultureInfo EnUsCulture = new CultureInfo(ENGLISH_US_LCID);
		#endregion

		#region public properties

		/// <summary>
		/// Static property that gives access to adxExcelUtils object
		/// </summary>
		public static adxExcelUtils Application {
			get {
				return _Application;
			}
		}
		#endregion

		#region private constructor

		/// <summary>
		/// Application class constructor
		/// </summary>
		/// <param name="AExcelApplication"></param>
		/// <returns></returns>
		private adxExcelUtils(Excel._Application AExcelApplication) {
			_excelApp = AExcelApplication;
			_excelCulture = new CultureInfo(_excelApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI));
			_englishCulture = new CultureInfo(ENGLISH_US_LCID);
			var s = Version; //the Version object variable
			// Keeps only the major part of the version string, for example "14.0" becomes "14". A
			// version string without a dot makes IndexOf return -1 and Substring throw.
			s = s.Substring(0, s.IndexOf("."));
			_appVersion = ExcelVersion.UNKNOWN;
			Type typeExcelVersion = _appVersion.GetType(); //the ExcelVersion enum type;
			// Enum.Parse accepts any integer text, so an unlisted major number still parses into
			// an undefined value. The IsDefined check below maps that value back to UNKNOWN.
			_appVersion = (ExcelVersion)Enum.Parse(typeExcelVersion, s);
			if (!Enum.IsDefined(typeExcelVersion, _appVersion)) {
				_appVersion = ExcelVersion.UNKNOWN;
			}
			Is64bit = false;
			if (_appVersion >= ExcelVersion.EXCEL_2010) {
				// Bitness is read from the Outlook key under the Office version, so it describes
				// the Office installation and not Excel itself. A missing key or value leaves the
				// result 32-bit.
				using (var subKey = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Microsoft\Office\{0}\Outlook", Version), false)) {
					var bitness = string.Empty;
					if (subKey != null) {
						bitness = (string)subKey.GetValue("Bitness", "x86");
						subKey.Close();
					}
					Is64bit = bitness == "x64";
				}
			}
			IsClickToRun = false;
			if (_appVersion >= ExcelVersion.EXCEL_2010) {
				const string VIRTUAL_EXCEL = "VirtualExcel";
				// The Virtual key is opened in the 32-bit registry view. The installation counts
				// as streamed only when the VirtualExcel value exists, whatever its content.
				using (var subKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(string.Format(@"Software\Microsoft\Office\{0}\Common\InstallRoot\Virtual", Version), false)) {
					if (subKey != null) {
						IsClickToRun = ((string)subKey.GetValue(VIRTUAL_EXCEL) != null);
					}
				}
			}
			// This is the handle of the current process. It equals Excel's window only while the
			// add-in runs inside the Excel process.
			MainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
		}
		#endregion

		/// <summary>
		/// This method creates one instance of the Application object
		/// </summary>
		/// <param name="AExcelApplication"></param>
		/// <returns></returns>
		public static void Initialize(Excel._Application AExcelApplication) {
			// A cached wrapper whose COM object has been released fails on the first property
			// read. In that case a new wrapper is built around the given application; otherwise
			// the given application is ignored.
			if (_Application != null) {
				try {
					var d = _Application.Calculation;
				} catch (InvalidComObjectException) {
					_Application = null;
				}
			}
			if (_Application == null) {
				_Application = new adxExcelUtils(AExcelApplication);
			}
		}

		/// <summary>
		/// Reads a property of a COM object by late binding
		/// </summary>
		public static object GetProperty(object obj, string propertyName, object[] args) {
			return obj.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, obj, args, EnUsCulture);
		}

		/// <summary>
		/// Frees the COM wrappers no longer referenced, so Excel is not kept holding their objects
		/// </summary>
		public static void ReleaseMemory() {
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		#region private structures
		/// <summary>
		/// One row of the build table: the lowest build number at which a service pack level
		/// applies for a major version.
		/// </summary>
		private sealed class HostServicePack {
			public ExcelVersion VersionMajorNumber { get; private set; }
			public int VersionBuildNumber { get; private set; }
			public string ServicePackName { get; private set; }
			public HostServicePack() { }
			public HostServicePack(ExcelVersion AVersionMajorNumber,
				int AVersionBuildNumber,
				string AServicePackName)
				: base() {
				VersionMajorNumber = AVersionMajorNumber;
				VersionBuildNumber = AVersionBuildNumber;
				ServicePackName = AServicePackName;
			}
		}
		#endregion

		#region private static fields
		/// <summary>
		/// Rows must stay grouped by version and ascending by build, because ProductServicePack
		/// scans backwards and takes the first row whose build is not above the running build. An
		/// empty name marks the release build.
		/// </summary>
		private static HostServicePack[] arrHostServicepacks = new HostServicePack[] {
			new HostServicePack(ExcelVersion.EXCEL_2000, 2720, ""),
			new HostServicePack(ExcelVersion.EXCEL_2000, 3821, "SR-1"),
			new HostServicePack(ExcelVersion.EXCEL_2000, 4402, "SP-2"),
			new HostServicePack(ExcelVersion.EXCEL_2000, 6926, "SP-3"),
			new HostServicePack(ExcelVersion.EXCEL_2002, 2614, ""),
			new HostServicePack(ExcelVersion.EXCEL_2002, 3506, "SP1"),
			new HostServicePack(ExcelVersion.EXCEL_2002, 4302, "SP2"),
			new HostServicePack(ExcelVersion.EXCEL_2002, 6501, "SP3"),
			new HostServicePack(ExcelVersion.EXCEL_2003, 5612, ""),
			new HostServicePack(ExcelVersion.EXCEL_2003, 6355, "SP1"),
			new HostServicePack(ExcelVersion.EXCEL_2003, 6560, "SP2"),
			new HostServicePack(ExcelVersion.EXCEL_2003, 8169, "SP3"),
			new HostServicePack(ExcelVersion.EXCEL_2007, 4518, ""),
			new HostServicePack(ExcelVersion.EXCEL_2007, 6214, "SP1"),
			new HostServicePack(ExcelVersion.EXCEL_2007, 6425, "SP2"), 
			new HostServicePack(ExcelVersion.EXCEL_2007, 6611, "SP3"),
			new HostServicePack(ExcelVersion.EXCEL_2010, 0, ""),
			new HostServicePack(ExcelVersion.EXCEL_2010, 6024, "SP1")};
		#endregion

		#region public properties
		/// <summary>
		/// This property encapsulates the Excel.Application object.
		/// </summary>
		public Excel._Application excelApp {
			get {
				return _excelApp;
			}
		}

		/// <summary>
		/// Returns the English US culture.
		/// </summary>
		public CultureInfo EnglishCulture {
			get {
				return _englishCulture;
			}
		}

		/// <summary>
		/// Returns the culture of the Excel user interface.
		/// </summary>
		public CultureInfo excelCulture {
			get {
				return _excelCulture;
			}
		}

		/// <summary>
		/// Returns the LCID Office uses for the given language setting (UI, help, ...).
		/// </summary>
		public int GetLanguageID(Microsoft.Office.Core.MsoAppLanguageID id) {
			return _excelApp.LanguageSettings.get_LanguageID(id);
		}

		/// <summary>
		/// Determines whether the installed Office is 64-bit.
		/// </summary>
		public bool Is64bit { get; private set; }

		/// <summary>
		/// Determines whether Excel is a Click-to-Run installation.
		/// </summary>
		public bool IsClickToRun { get; private set; }

		/// <summary>
		/// Determines current Excel version as an ExcelVersion enum value.
		/// </summary>
		public ExcelVersion appVersion {
			get {
				return _appVersion;
			}
		}

		/// <summary>
		/// Determines the handle for the main window of the associated Excel application.
		/// </summary>
		public IntPtr MainWindowHandle { get;private set; }

		/// <summary>
		/// Gets or sets the flag for the clipboard window displaying.
		/// </summary>
		public bool ClipboardWindowVisible {
			get {
				bool Result = false;
				// Older versions have no DisplayClipboardWindow property, so the clipboard pane is
				// read through its command bar. Versions after 2010 fall to the late-bound
				// default.
				switch (_appVersion) {
					case ExcelVersion.EXCEL_2000:
						Result = _excelApp.CommandBars["Clipboard"].Visible;
						break;
					case ExcelVersion.EXCEL_2002:
						Result = _excelApp.CommandBars["Task Pane"].Visible;
						break;
					case ExcelVersion.EXCEL_2003:
						// In this version the clipboard counts as visible only when the clipboard
						// flag is set and the task pane that hosts it is shown.
						Result = (bool)_excelApp.GetType().InvokeMember("DisplayClipboardWindow",
							BindingFlags.GetProperty, null, _excelApp, null, _excelCulture)
							&& _excelApp.CommandBars["Task Pane"].Visible;
						break;
					case ExcelVersion.EXCEL_2007:
					case ExcelVersion.EXCEL_2010:
						Result = (bool)_excelApp.GetType().InvokeMember("DisplayClipboardWindow",
							BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
						break;
					default:
						Result = (bool)_excelApp.GetType().InvokeMember("DisplayClipboardWindow",
							BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
						break;
				}
				return Result;
			}
			set {
				if (_appVersion == ExcelVersion.EXCEL_2000) {
					_excelApp.CommandBars["Clipboard"].Visible = value;
				} else if (_appVersion == ExcelVersion.EXCEL_2002) {
					_excelApp.CommandBars["Task Pane"].Visible = value;
				} else if (_appVersion == ExcelVersion.EXCEL_2003) {
					_excelApp.GetType().InvokeMember("DisplayClipboardWindow",
						BindingFlags.SetProperty, null, _excelApp, new Object[] { value }, _excelCulture);
				} else if (_appVersion >= ExcelVersion.EXCEL_2007) {
					_excelApp.GetType().InvokeMember("DisplayClipboardWindow",
						BindingFlags.SetProperty, null, _excelApp, new Object[] { value }, _excelCulture);
				}
			}
		}

		#endregion

		/// <summary>
		/// Only the text after the last '!' is rewritten, so separators inside a sheet or book
		/// prefix stay as they are. For example, with "," to ";", "Sheet1!A1,B2" becomes
		/// "Sheet1!A1;B2". Without a '!', the whole formula is rewritten.
		/// </summary>
		private static string ReplaceFormulaAreaRangeSeparators(string Formula,
			string oldAreaRangeSeparator, string newAreaRangeSeparator) {
			string Result = string.Empty;
			var MyStringBuilder = new StringBuilder(Formula);
			int iEnd = Formula.LastIndexOf('!');
			int iStart = iEnd >= 0 ? iEnd + 1 : 0;
			MyStringBuilder.Replace(oldAreaRangeSeparator, newAreaRangeSeparator,
				iStart, Formula.Length - iStart);
			Result = MyStringBuilder.ToString();
			return Result;
		}

		/// <summary>
		/// ConvertFormulaLocal with no absolute-reference change and no base cell.
		/// </summary>
		public string ConvertFormulaLocal(string FormulaLocal, Excel.XlReferenceStyle FromReferenceStyle, Object ToReferenceStyle) {
			return ConvertFormulaLocal(FormulaLocal, FromReferenceStyle, ToReferenceStyle, Type.Missing, Type.Missing);
		}

		/// <summary>
		/// A method that converts FormulaLocal property from the current Excel Culture to the system
		/// Culture.
		/// </summary>
		/// <param name="FormulaLocal"></param>
		/// <param name="FromReferenceStyle"></param>
		/// <param name="ToReferenceStyle"></param>
		/// <param name="ToAbsolute"></param>
		/// <param name="RelativeTo"></param>
		/// <returns></returns>
		public string ConvertFormulaLocal(string FormulaLocal, Excel.XlReferenceStyle FromReferenceStyle, Object ToReferenceStyle, Object ToAbsolute,
			Object RelativeTo) {
			string Result = _excelApp.get_International(Excel.XlApplicationInternational.xlListSeparator).ToString();
			string sCultureDefaultSeparator = _excelCulture.TextInfo.ListSeparator;
			string tempResult = string.Empty;
			// ConvertFormula is called with the UI culture, so Excel's own list separator is first
			// swapped for that culture's default. After conversion, the separator is swapped back.
			tempResult = ReplaceFormulaAreaRangeSeparators(FormulaLocal, Result, sCultureDefaultSeparator);
			tempResult = (string)_excelApp.GetType().InvokeMember("ConvertFormula",
			BindingFlags.InvokeMethod, null, _excelApp, new Object[5] {tempResult, FromReferenceStyle,
			ToReferenceStyle, ToAbsolute, RelativeTo}, _excelCulture);
			Result = ReplaceFormulaAreaRangeSeparators(tempResult, sCultureDefaultSeparator, Result);
			return Result;
		}

		/// <summary>
		/// Method converting AExcelVersion to version names
		/// </summary>
		/// <param name="ExcelVersion">ExcelVersion value (EXCEL_2000, EXCEL_2002,)</param>
		/// <returns>The Excel product version number"2000,2002,2003,2007"</returns>
		private static string VersionName(ExcelVersion appVersion) {
			string Result = string.Empty;
			string desc = appVersion.ToString(); //EXCEL_xxxx
			int iPos = desc.IndexOf("_");
			if (iPos >= 0)
				Result = desc.Substring(iPos + 1);
			return Result;
		}

		/// <summary>
		/// Property returning Excel product name. "Microsoft Excel 2000"
		/// </summary>
		public string ProductName {
			get {
				return _excelApp.Name + " " + VersionName(appVersion);
			}
		}

		/// <summary>
		/// The Excel version name ("2016") that help URLs take as their host version; empty when unknown.
		/// </summary>
		public string HelpUrlOfficeVersion {
			get {
				return VersionName(appVersion);
			}
		}

		/// <summary>
		/// Property returning Excel version number e.g. "11.0.5516.5600"
		/// </summary>
		public string ProductVersion {
			get {
				return FileVersionInfo.GetVersionInfo(Path + PathSeparator + EXCEL_EXE_NAME).ProductVersion;
			}
		}

		/// <summary>
		/// Property returning Excel ServicePack Number. "SP-1"
		/// </summary>
		public string ProductServicePack {
			get {
				string Result = string.Empty;
				ExcelVersion VersionMajorNumber = appVersion;
				int VersionBuildNumber = Build;
				// Scanning from the end finds the highest matching service pack first. An unknown
				// version or a build below every row gives an empty string.
				for (int i = arrHostServicepacks.GetUpperBound(0); i >= arrHostServicepacks.GetLowerBound(0); i--) {
					if (arrHostServicepacks[i].VersionMajorNumber == VersionMajorNumber &&
						VersionBuildNumber >= arrHostServicepacks[i].VersionBuildNumber) {
						Result = arrHostServicepacks[i].ServicePackName;
						break;
					}
				}
				return Result;
			}
		}

		/// <summary>
		/// Returns Version information about the pplication.
		/// </summary>
		public string Version {
			get {
				return (string)_excelApp.GetType().InvokeMember("Version", BindingFlags.GetProperty,
				null, _excelApp, null, _excelCulture);
			}
		}

		/// <summary>
		///  Returns the build number of Excel
		/// </summary>
		public int Build {
			get {
				// Excel returns Build as a boxed number, so it is converted to int rather than
				// unboxed as a specific type.
				return Convert.ToInt32(_excelApp.GetType().InvokeMember("Build", BindingFlags.GetProperty,
				null, _excelApp, null, _excelCulture), CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Returns the path to the folder in which the specified application is installed.
		/// </summary>
		public string Path {
			get {
				return (string)_excelApp.GetType().InvokeMember("Path", BindingFlags.GetProperty,
				null, _excelApp, null, _excelCulture);
			}
		}

		/// <summary>
		///  Returns the path separator character for Windows NT/2000/XP or Windows 95/98
		/// </summary>
		public string PathSeparator {
			get {
				return (string)_excelApp.GetType().InvokeMember("PathSeparator", BindingFlags.GetProperty,
				null, _excelApp, null, _excelCulture);
			}
		}

		/// <summary>
		/// Sets the flag for the display alerts while making changes to Excel worksheet
		/// </summary>
		public bool DisplayAlerts {
			get {
				return (bool)_excelApp.GetType().InvokeMember("DisplayAlerts",
				BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("DisplayAlerts", BindingFlags.SetProperty, null,
				_excelApp, new Object[] { value }, _excelCulture);
			}
		}
		/// <summary>
		/// Sets the reference style to use in Excel worksheet
		/// </summary>
		public Excel.XlReferenceStyle ReferenceStyle {
			get {
				return (Excel.XlReferenceStyle)_excelApp.GetType().InvokeMember("ReferenceStyle",
				BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("ReferenceStyle", BindingFlags.SetProperty, null,
				_excelApp, new Object[] { value }, _excelCulture);
			}
		}

		/// <summary>
		/// Returns an intersection of two ranges
		/// </summary>
		/// <param name="ARange1">the first range object</param>
		/// <param name="ARange2">the second range object</param>
		/// <returns></returns>
		public Excel.Range Intersect(Excel.Range ARange1, Excel.Range ARange2) {
			// a value _excelApp.Intersect(...)of a Range type is expected
			// returns null when there is no intersection
			Excel.Range Result = null;
			Result = (Excel.Range)_excelApp.GetType().InvokeMember("Intersect", BindingFlags.InvokeMethod,
			null, _excelApp, new Object[2] { ARange1, ARange2 }, _excelCulture);
			return Result;
		}

		/// <summary>
		/// Returns a union of two ranges
		/// </summary>
		/// <param name="ARange1">the first range object</param>
		/// <param name="ARange2">the second range object</param>
		/// <returns></returns>
		public Excel.Range Union(Excel.Range ARange1, Excel.Range ARange2) {
			Excel.Range Result = null;
			try {
				Result = (Excel.Range)_excelApp.GetType().InvokeMember("Union", BindingFlags.InvokeMethod,
					null, _excelApp, new Object[2] { ARange1, ARange2 }, _excelCulture);
			} catch (Exception) {
				// Union throws for any failure. Only an overflow of the 32767-area limit is
				// rethrown as a coded exception, and every other error is rethrown unchanged.
				if (ARange1 != null && ARange2 != null &&
					adxRangeUtils.RangeAreasCount(ARange1) + adxRangeUtils.RangeAreasCount(ARange2) > 32767) {
					throw new EAdxExcelUtilsException("Union method of Application class failed.\n Number of areas in the Excel range exceeded the maximum limit.",
						EAdxExcelUtilsException.adxExcelUtilsErrorCode.eUnionFailed);
				}
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Returns an object that represents the active sheet
		/// </summary>
		public object ActiveSheet {
			get {
				return _excelApp.GetType().InvokeMember("ActiveSheet", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}
		/// <summary>
		/// Returns an object that represents the active window
		/// </summary>
		public Excel.Window ActiveWindow {
			get {
				return (Excel.Window)_excelApp.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}
		/// <summary>
		/// Returns an object that represents the active workbook
		/// </summary>
		public Excel.Workbook ActiveWorkbook {
			get {
				return (Excel.Workbook)_excelApp.GetType().InvokeMember("ActiveWorkbook", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}
		/// <summary>
		/// Returns an object that represents the selection
		/// </summary>
		public object Selection {
			get {
				return _excelApp.GetType().InvokeMember("Selection", BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
			}
		}
		/// <summary>
		/// Returns a Sheets object representing all sheets in the specified or active workbook
		/// </summary>
		public Excel.Sheets Sheets {
			get {
				return (Excel.Sheets)_excelApp.GetType().InvokeMember("Sheets", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}
		/// <summary>
		/// Returns Excel.Worksheets object representing all worksheets in the specified or active workbook
		/// </summary>
		public Excel.Sheets Worksheets {
			get {
				return (Excel.Sheets)_excelApp.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}
		/// <summary>
		/// Returns Excel.Workbooks object representing all opened workbooks
		/// </summary>
		public Excel.Workbooks Workbooks {
			get {
				return (Excel.Workbooks)_excelApp.GetType().InvokeMember("Workbooks", BindingFlags.GetProperty, null, _excelApp, null);
			}
		}

		/// <summary>
		/// Enables or disables user interaction with Microsoft Excel
		/// </summary>
		public bool Interactive {
			get {
				return (bool)_excelApp.GetType().InvokeMember("Interactive", BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("Interactive", BindingFlags.SetProperty, null, _excelApp, new Object[] { value }, _excelCulture);
			}
		}

		/// <summary>
		/// Gets or sets the calculation mode of Microsoft Excel.
		/// </summary>
		public Excel.XlCalculation Calculation {
			get {
				return (Excel.XlCalculation)_excelApp.GetType().InvokeMember("Calculation",
				BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("Calculation", BindingFlags.SetProperty, null,
				_excelApp, new Object[] { value }, _excelCulture);
			}
		}

		public Excel.Range get_Range (Object Cell1, Object Cell2) {
			return (Excel.Range)_excelApp.GetType().InvokeMember("Range",
			BindingFlags.GetProperty, null, _excelApp, new object[2] { (object)Cell1, (object)Cell2 });
		}

		/// <summary>
		/// Displays an input box for user input. Returns the information entered in the input box.
		/// </summary>
		/// <returns>Returns the information entered in the input box.</returns>
		public object InputBox(string Prompt, Object Title, Object Default,
			Object Left, Object Top, Object HelpFile, Object HelpContextID, Object Type) {
			return _excelApp.GetType().InvokeMember("InputBox", BindingFlags.InvokeMethod, null, _excelApp, new object[]
			{Prompt, Title, Default, Left, Top, HelpFile, HelpContextID, Type}, _excelCulture);
		}

		/// <summary>
		/// Returns an object variable that represents the method properties and functions
		/// </summary>
		public Excel.WorksheetFunction WorksheetFunction {
			get {
				return (Excel.WorksheetFunction)_excelApp.GetType().InvokeMember("WorksheetFunction",
					BindingFlags.GetProperty, null, _excelApp, null);
			}
		}

		/// <summary>
		/// Determines whether Microsoft Excel is in cut or copy mode.
		/// Returns or sets the code that indicates whether Microsoft Excel is in cut or copy mode.
		/// </summary>
		public Object CutCopyMode {
			get {
				// An integer result is re-boxed as XlCutCopyMode. A boolean result, returned when
				// Excel is not in cut or copy mode, is returned as it is.
				object mode = _excelApp.GetType().InvokeMember("CutCopyMode",
				BindingFlags.GetProperty, null, _excelApp, null, _excelCulture);
				return mode is bool ? mode : (Excel.XlCutCopyMode)mode;
			}
			set {
				_excelApp.GetType().InvokeMember("CutCopyMode", BindingFlags.SetProperty, null, _excelApp,
				new Object[] { value }, _excelCulture);
			}
		}

		/// <summary>
		/// Returns or sets a value that determines whether events will occur
		/// Using this property is the same as using the Application.EnableEvents property in Microsoft Excel
		/// </summary>
		public bool EnableEvents {
			get {
				return (bool)_excelApp.GetType().InvokeMember("EnableEvents", BindingFlags.GetProperty, null,
				_excelApp, null);
			}
			set {
				_excelApp.GetType().InvokeMember("EnableEvents", BindingFlags.SetProperty, null, _excelApp,
				new Object[] { value });
			}
		}

		/// <summary>
		/// Returns or sets True if Microsoft Excel automatically corrects text as it is entered into cells
		/// Using this property is the same as using the AutoCorrect Replace Text As You Type property in
		/// Microsoft Excel
		/// </summary>
		public bool AutoCorrect {
			get {
				return (bool)_excelApp.GetType().InvokeMember("AutoCorrect", BindingFlags.GetProperty, null,
				_excelApp, null);
			}
			set {
				_excelApp.GetType().InvokeMember("AutoCorrect", BindingFlags.SetProperty, null, _excelApp, new Object[] { value });
			}
		}

		/// <summary>
		/// Returns or sets True if Microsoft Excel is to update cells on the screen when a macro alters them.
		/// </summary>
		public bool ScreenUpdating {
			get {
				return (bool)_excelApp.GetType().InvokeMember("ScreenUpdating", BindingFlags.GetProperty,
					null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("ScreenUpdating", BindingFlags.SetProperty, null, _excelApp,
					new Object[] { value }, _excelCulture);
			}
		}

		/// <summary>
		/// Sets the cursor to display as the mouse pointers in Excel.
		/// </summary>
		public Excel.XlMousePointer Cursor {
			get {
				return (Excel.XlMousePointer)_excelApp.GetType().InvokeMember("Cursor", BindingFlags.GetProperty,
				null, _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("Cursor", BindingFlags.SetProperty, null, _excelApp,
				new Object[] { value }, _excelCulture);
			}
		}

		/// <summary>
		/// Returns or sets the text in the status bar
		/// </summary>
		public Object StatusBar {
			get {
				return _excelApp.GetType().InvokeMember("StatusBar", BindingFlags.GetProperty, null,
				 _excelApp, null, _excelCulture);
			}
			set {
				_excelApp.GetType().InvokeMember("StatusBar", BindingFlags.SetProperty, null,
				_excelApp, new Object[] { value }, _excelCulture);
			}
		}

	} //adxExcelUtils

	#endregion



}
