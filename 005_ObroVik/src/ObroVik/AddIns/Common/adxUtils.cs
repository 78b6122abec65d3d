/*
 * Small process, assembly and COM helpers: a bitness check, a null-tolerant COM release, the
 * assembly's version and folder, and fetching a running COM object by ProgID.
 */
namespace ObroVik.Addins.Common
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using System.IO;

	public static class adxUtils
	{
		private const Int32 MK_E_UNAVAILABLE = unchecked((Int32)0x800401E3);

		#region Public properties

		public static bool Is64BitProcess
		{
			get
			{
				return IntPtr.Size == 8;
			}
		}

		#endregion Public properties

		#region Public methods

		public static Int32 ReleaseComObject(object o)
		{
			if (o != null)
				return Marshal.ReleaseComObject(o);
			else
				return 0;
		}

		public static string GetAppVersion()
		{
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			System.Version version = thisExe.GetName().Version;
			string ret = string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
			return ret;
		}

		public static string GetAppDirectory()
		{
			string strRet = string.Empty;
			Assembly oAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// CodeBase is a file URI, so its path is unescaped before use; for example, %20
			// becomes a space.
			var uri = new UriBuilder(oAssembly.CodeBase);
			string path = Uri.UnescapeDataString(uri.Path);
			strRet = Path.GetDirectoryName(path);
			return strRet;
		}

		public static object GetActiveOleObject(string progID)
		{
			object retVal = null;
			try
			{
				retVal = Marshal.GetActiveObject(progID);
			}
			catch (COMException ex)
			{
				// MK_E_UNAVAILABLE means no instance is registered as running, so the caller gets
				// null instead of an exception. Any other COM error is rethrown.
				if (MK_E_UNAVAILABLE == ex.ErrorCode)
					retVal = null;
				else
					throw;
			}
			return retVal;
		}

		#endregion Public methods
	}
}
