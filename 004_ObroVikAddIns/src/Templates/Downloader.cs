/*
 * Downloads an update file asynchronously, reports its progress to a form, and can run an MSI
 * through msiexec and then open Excel. Download builds a WebClient, keeps it in a static field,
 * shares it with the progress form and attaches progress and completion handlers. The
 * AutoUpdateState passed as the async user state carries the form, URL and destination file back
 * into those static handlers. On completion both client references are cleared; a cancelled or
 * failed download deletes the partial file, while success calls the state's completion method.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;


namespace ObroVik.AddIns.Templates
{
    class Downloader
    {
        /// <summary>
        /// Holds one client at a time, so a second Download call replaces the reference to the
        /// first.
        /// </summary>
        private static WebClient webClient = null;
        public static void Download(AutoUpdateState autoUpdateState, adxAutoUpdateMessageBoxForm progressForm)
        {
            webClient = new WebClient();
            // The form gets the client before the transfer starts so it can reach it while the
            // download runs; the completion handler clears both references.
            progressForm.WebClient = webClient;
            // NoCacheNoStore makes the request go to the server instead of being answered from a
            // local cache.
            webClient.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
            webClient.Proxy = Downloader.GetProxy(autoUpdateState.downloadFileUrl);
            webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(onDownloadProgressChanged);
            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(onDownloadFileCompleted);
            // The state passed here comes back as e.UserState in both handlers, which is how the
            // static handlers find the form and destination file.
            webClient.DownloadFileAsync(new Uri(autoUpdateState.downloadFileUrl), autoUpdateState.destinationFile, autoUpdateState);
        }
        static void onDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            AutoUpdateState amf = (AutoUpdateState)e.UserState;
            // TotalBytesToReceive is -1 when the server sends no length, so the form may receive
            // an unknown total.
            amf.Form.UpdateDownloadProgress(e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
        }
        static void onDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            AutoUpdateState autoUpdateState = (AutoUpdateState)e.UserState;
            try
            {
                // Processes pending window messages before the client references are dropped.
                Application.DoEvents();

                webClient = null;
                autoUpdateState.Form.WebClient = null;

                // Cancellation is checked before the error, so a cancelled download only removes
                // its partial file and records no message.
                if (e.Cancelled)
                {
                    if (File.Exists(autoUpdateState.destinationFile)) File.Delete(autoUpdateState.destinationFile);
                    return;
                }
                if (e.Error != null)
                {
                    if (File.Exists(autoUpdateState.destinationFile)) File.Delete(autoUpdateState.destinationFile);
                    // The error text is kept on the state, and the return skips
                    // DownloadCompleteForm.
                    autoUpdateState.ExceptionDuringDownload = e.Error.Message;

                    return;
                }

                autoUpdateState.DownloadCompleteForm();
            }
            catch (Exception ex) { }
            finally { }

        }
        public static void RunMSI(string msiFilePath, Downloader_InstallMode installMode, string productName, bool needOpenExcelAfterMsiInstalled)
        {
            try
            {
              
                Process process = new Process();
                process.StartInfo.FileName = @"msiexec.exe";
                // Maps the mode to msiexec UI switches: /passive shows only a progress bar, /quiet
                // shows no UI, and /qb- shows basic UI without the final dialog. Unknown modes
                // fall back to the Standard full UI. The path is quoted to allow spaces, so
                // "C:\Temp\a b.msi" in Passive gives /i "C:\Temp\a b.msi" /passive.
                switch (installMode)
                {
                    case Downloader_InstallMode.Standard:
                        process.StartInfo.Arguments = string.Format("/i \"{0}\"", msiFilePath);
                        break;
                    case Downloader_InstallMode.Passive:
                        process.StartInfo.Arguments = string.Format("/i \"{0}\" /passive", msiFilePath);
                        break;
                    case Downloader_InstallMode.Quiet:
                        process.StartInfo.Arguments = string.Format("/i \"{0}\" /quiet", msiFilePath);
                        break;
                    case Downloader_InstallMode.OnlyCancel:
                        process.StartInfo.Arguments = string.Format("/i \"{0}\" /qb-", msiFilePath);
                        break;
                    default:    
                        process.StartInfo.Arguments = string.Format("/i \"{0}\"", msiFilePath);
                        break;
                }
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                if (needOpenExcelAfterMsiInstalled)
                {
                    // Blocks the calling thread until msiexec exits so Excel opens only after the
                    // install; without the flag the method returns right after starting the
                    // process.
                    process.WaitForExit();
                    OpenExcel();
                }
            }
            catch (Exception ex) { }
            finally { }
        }
        public static void OpenExcel()
        {
            Trace.WriteLine("@@@ # IxneNex.Downloader. Open Excel");
            Object excelObject = null;
            Object excelWorkbooks = null;
            try
            {
                try
                {
                    // Attaches to a running Excel; if none is running this throws, and the catch
                    // below starts a new instance instead.
                    excelObject = Marshal.GetActiveObject("Excel.Application");
                    Trace.WriteLine("@@@ # IxneNex.Downloader.Excel Exists");
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("@@@ # IxneNex.Downloader.Try to create Excel");
                    var excelType = Type.GetTypeFromProgID("Excel.Application");
                    excelObject = Activator.CreateInstance(excelType);
                    if (excelObject != null)
                    {
                        // Late binding via InvokeMember reads Workbooks, adds a blank workbook and
                        // then sets Visible, because a newly created automation instance starts
                        // hidden.
                        excelWorkbooks = excelObject.GetType().InvokeMember("Workbooks",
                             System.Reflection.BindingFlags.Instance |
                             System.Reflection.BindingFlags.GetProperty
                             , null, excelObject, new object[] { });

                        if (excelWorkbooks != null)
                        {
                            excelWorkbooks.GetType().InvokeMember("Add",
                                System.Reflection.BindingFlags.Instance |
                                System.Reflection.BindingFlags.InvokeMethod,
                                null, excelWorkbooks, new object[] { });

                            excelObject.GetType().InvokeMember("Visible",
                                   System.Reflection.BindingFlags.Instance |
                                   System.Reflection.BindingFlags.SetProperty,
                                      null, excelObject, new object[] { true });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("@@@ IxneNex." + e.Message);
            }
            finally
            {
                // Releases the COM references whether or not an exception was thrown.
                if (excelWorkbooks != null) Marshal.ReleaseComObject(excelWorkbooks);
                excelWorkbooks = null;
                if (excelObject != null) Marshal.ReleaseComObject(excelObject);
                excelObject = null;
            }

        }
        public static IWebProxy GetProxy(string url)
        {
            // With no default proxy configured, null leaves the client without a proxy.
            if (WebRequest.DefaultWebProxy == null) return null;

            Uri proxyURL = WebRequest.DefaultWebProxy.GetProxy(new Uri(url));
            if (proxyURL != null)
            {
                if (0 == String.Compare(proxyURL.OriginalString, url, StringComparison.InvariantCulture) ||
                    0 == String.Compare(proxyURL.Scheme, "https", StringComparison.InvariantCulture))
                {

                    return null;
                }
                else
                {
                    IWebProxy webProxy = null;

                    webProxy = new WebProxy(proxyURL);
                    // Sends the current Windows user's credentials to the proxy.
                    webProxy.Credentials = CredentialCache.DefaultCredentials;
                    return webProxy;
                }
            }
            return null;
        }

    }
}
