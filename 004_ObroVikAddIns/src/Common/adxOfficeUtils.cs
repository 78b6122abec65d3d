/*
 * Static helpers that check whether the Office host an add-in runs in is no newer than the latest
 * version it supports, and build localized messages for unsupported versions. The object overload
 * reads HostMajorVersion from the add-in module by reflection, so it works with any module type
 * exposing that property as an int. The four-argument overload builds on that check, adding an
 * information box and opening the download page when the check fails.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ObroVik.AddIns.Templates;
using System.Drawing;
using Localization = ObroVik.AddIns.Templates.Localization;

namespace ObroVik.AddIns.Common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class adxOfficeUtils
    {
        const int OFFICE_2000 = 9;
        const int OFFICE_2002 = 10;
        const int OFFICE_2003 = 11;
        const int OFFICE_2007 = 12;
        const int OFFICE_2010 = 14;
        const int OFFICE_2013 = 15;
        const int OFFICE_2016 = 16;
        /// <summary>
        /// Only an upper bound is checked: any host major version up to 16, including ones older
        /// than OFFICE_2000, passes, while 17 fails.
        /// </summary>
        const int OFFICE_LATEST_SUPPORTED_VERSION = OFFICE_2016;
        const string urlIxnenexAddInDownload = "http://downloads.example/downloads/";
        const string urlIxnenexAddInDownloadDisplayText = "downloads.example";

        public static string GetNotSupportedVersionMessage(string productNameShort, string productVersion)
        {
            return string.Format(Localization.messages.NotSupportVersionFormat, productNameShort, productVersion);
        }

        /// <summary>
        /// Uses the same format string as the product message, with the collection name and version
        /// in its two slots.
        /// </summary>
        public static string GetNotSupportedVersionCollectionMessage(string collectionName, string collectionVersion)
        {
            return string.Format(Localization.messages.NotSupportVersionFormat, collectionName, collectionVersion);
        }

        public static bool CheckSupportedOfficeVersion(object addinModule)
        {
            // InvokeMember throws if the module has no readable HostMajorVersion property, and the
            // unboxing cast throws if the value is not an int.
            return ((int)addinModule.GetType().InvokeMember(
                                                "HostMajorVersion",
                                                BindingFlags.GetProperty,
                                                null,
                                                addinModule,
                                                null)) <= OFFICE_LATEST_SUPPORTED_VERSION;
        }

        public static bool CheckSupportedOfficeVersion(int hostMajorVersion)
        {
            return (hostMajorVersion <= OFFICE_LATEST_SUPPORTED_VERSION);
        }

        public static bool CheckSupportedOfficeVersion(object addinModule, 
                                                       string productNameShort,
                                                       string message,
                                                       System.Drawing.Icon messageIcon)
        {
            bool result = CheckSupportedOfficeVersion(addinModule);
            // A null or empty message turns off all user feedback, so this overload can serve as a
            // silent check; the result is returned either way.
            if (!result && !String.IsNullOrEmpty(message))
            {
                Messages.ShowInformation(
                                     messageIcon,
                                     message,
                                     productNameShort
                    );
                // The download page is opened only on the failing path, after the information box
                // call.
                Process.Start(urlIxnenexAddInDownload);
            }
            return result;
        }

    }

}
