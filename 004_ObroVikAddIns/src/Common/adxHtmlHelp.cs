/*
 * Opens help in one of two ways: through the shell, after filling a host-version placeholder in
 * the help address, or by starting the hh viewer with a file and an optional topic.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;

namespace ObroVik.AddIns.Common
{
    [ComVisible(false)]
    public static class adxHtmlHelp
    {
        public static void ShowHelp(string helpFile)
        {
            ShowHelpWithHostVersion(helpFile, string.Empty);
        }

        public static void ShowHelpWithHostVersion(string helpFile, string urlHostVersion)
        {
            Process.Start(TryAddParams(helpFile, urlHostVersion));
        }

        /// <summary>
        /// urlHostVersion must not be null. Example: "help?p=1&amp;r3={0}" with "16" becomes
        /// "help?p=1&amp;r3=16". With an empty version the "&amp;r3={0}" part is removed first, and
        /// the text is returned as is.
        /// </summary>
        public static string TryAddParams(string helpFile, string urlHostVersion)
        {
            var url = helpFile;

            if (urlHostVersion.Length == 0)
                url = url.Replace("&r3={0}", "");

            const string Pattern = "{(.*?)}";
            // Formatting happens only when there is exactly one brace group; with none or several,
            // the address comes back unchanged.
            if (Regex.Matches(url, Pattern).Count == 1)
                return string.Format(url, urlHostVersion);
            else
                return url;
        }

        public static void ShowHelp(string helpFile, string helpTopic)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.Verb = "open";
            info.FileName = "hh";
            // A non-empty topic is joined as file::topic. The started process is disposed right
            // away and is not waited for.
            info.Arguments = string.IsNullOrEmpty(helpTopic) ? helpFile : helpFile + "::" + helpTopic;
            info.UseShellExecute = false;
            info.WindowStyle = ProcessWindowStyle.Normal;

            Process process = null;
            try
            {
                process = Process.Start(info);
            }
            finally
            {
                if (process != null)
                    process.Dispose();
                process = null;
            }
        }
    }
}
