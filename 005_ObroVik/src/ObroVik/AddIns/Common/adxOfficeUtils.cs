/*
 * Builds "not supported" messages and checks the Office host's major version against a fixed upper
 * limit. When the host is too new, it can also tell the user and open a download page. The
 * message-showing overload runs the plain check first and acts only on a failure.
 */
using System;

namespace ObroVik.Addins.Common
{
	public static class adxOfficeUtils
	{
		#region Constants
		private const int OFFICE_2000 = 9;
		private const int OFFICE_2002 = 10;
		private const int OFFICE_2003 = 11;
		private const int OFFICE_2007 = 12;
		private const int OFFICE_2010 = 14;

		private const int OFFICE_LATEST_SUPPORTED_VERSION = 14;
		private const string urlIxnenexAddInDownload = "http://www.vendor.example/downloads/";
		private const string urlIxnenexAddInDownloadDisplayText = "www.vendor.example";
		private const string msgNotSupportedVersion =
			"Sorry, {0} version {1} does not support your Microsoft Office version.\n\r\n\rPlease go to vendor.example website to check for updates or email to support@vendor.example.";
		private const string msgNotSupportedVersionCollection =
			"Sorry, {0} version {1} does not support your Microsoft Office version.\n\r\n\rPlease go to vendor.example website to check for updates or email to support@vendor.example.";
		#endregion Constants
		#region Static methods

		/// <summary>
		/// Fills {0} with the product name and {1} with its version, so ("Tool", "2.1") yields text
		/// starting "Sorry, Tool version 2.1 does not support".
		/// </summary>
		public static String GetNotSupportedVersionMessage(String productNameShort, String productVersion)
		{
			String retVal = string.Format(msgNotSupportedVersion, productNameShort, productVersion);
			return retVal;
		}

		public static String GetNotSupportedVersionCollectionMessage(String collectionName, String collectionVersion)
		{
			String retVal = string.Format(msgNotSupportedVersionCollection, collectionName, collectionVersion);
			return retVal;
		}

		public static Boolean CheckSupportedOfficeVersion(AddinExpress.MSO.ADXAddinModule addinModule)
		{
			// Any host major version up to 14 passes, so older hosts are accepted too; only newer
			// ones fail.
			Boolean retVal = addinModule.HostMajorVersion <= OFFICE_LATEST_SUPPORTED_VERSION;
			return retVal;
		}

		public static Boolean CheckSupportedOfficeVersion(AddinExpress.MSO.ADXAddinModule addinModule,
				string productNameShort, string message)
		{
			Boolean retVal = CheckSupportedOfficeVersion(addinModule);
			// A null or empty message makes this a silent check. Otherwise an information box
			// titled with the product name is shown, and the download page is then opened through
			// the shell's default handler.
			if ((!retVal) && (!String.IsNullOrEmpty(message)))
			{
				System.Windows.Forms.MessageBox.Show(message, productNameShort, 
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				System.Diagnostics.Process.Start(urlIxnenexAddInDownload);
			}
			return retVal;
		}

		#endregion Static methods
	}
}
