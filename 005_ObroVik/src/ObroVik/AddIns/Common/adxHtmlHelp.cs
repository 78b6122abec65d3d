/*
 * Starts the "hh" help viewer on a help file, adding "::topic" when a topic is given. For example,
 * "a.chm" with "x.htm" gives the arguments "a.chm::x.htm". The viewer is not waited on.
 */
using System;
using System.Diagnostics;

namespace ObroVik.Addins.Common {
    public static class adxHtmlHelp {
        public static void ShowHelp(string helpFile) {
            ShowHelp(helpFile, String.Empty);
        }

        public static void ShowHelp(string helpFile, string helpTopic) {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.Verb = "open";
            psi.FileName = "hh";
            psi.Arguments = String.IsNullOrEmpty(helpTopic) ? helpFile : helpFile + "::" + helpTopic;
            psi.UseShellExecute = false;
            psi.WindowStyle = ProcessWindowStyle.Normal;
            Process proc = null;
            try {
                proc = Process.Start(psi);
            }
            finally {
                // Disposing releases only the Process object; the viewer keeps running.
                if (proc != null)
                    proc.Dispose();
                proc = null;
            }
        }
    }
}
