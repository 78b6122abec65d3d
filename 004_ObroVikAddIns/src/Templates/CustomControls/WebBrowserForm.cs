/*
 * Shows a borderless web page over a dimmed overlay that covers the Excel window, with at most one
 * such form per process at a time. TryShow builds the form, fills in its settings and starts a
 * background check that the remote page can be opened. checkComplete then navigates to the remote
 * URL, falls back to an existing local file, or disposes the form. A Navigated event on an
 * expected path calls TryShowForm, which uses a named mutex to keep other processes from showing
 * the dialog at the same time and marshals showForm onto the UI thread. showForm opens the overlay
 * modally, the overlay opens this form modally, and afterwards a per-mode counter is incremented
 * in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;

using ObroVik.AddIns.Common;
using ObroVik.AddIns.Windows;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.AdxControls;
using System.ComponentModel;
using System.Net;

namespace ObroVik.AddIns.Templates.CustomControls
{
    using NativeMethods = ObroVik.AddIns.Windows.NativeMethods;
    /// <summary>
    /// COM visibility is required because the form is assigned as the browser's ObjectForScripting,
    /// so script in the page can call its public methods.
    /// </summary>
    [ComVisible(true)]
    public class WebBrowserForm : Form
    {
        /// <summary>
        /// Set by the constructor and cleared in Dispose; while it is non-null, TryShow returns at
        /// once, so only one form exists at a time.
        /// </summary>
        private static WebBrowserForm instance = null;
        /// <summary>
        /// Static flag that is true while showForm has the overlay up; TryShowForm returns early
        /// while it is set, whichever instance calls it.
        /// </summary>
        private static bool isShown = false;
        /// <summary>
        /// Created in showForm; OnClosed posts the close message to its handle.
        /// </summary>
        private WebBrowserOverlayForm overlayForm;
        public AdxThreadInfo ThreadInfo;
        /// <summary>
        /// Name of a system-wide mutex that TryShowForm opens or creates so that only one process
        /// at a time shows the dialog.
        /// </summary>
        internal static string buy_now_mutex = "ixnenex_buy_now";


        public Color OverlayBackColor { get; set; }
        public float OverlayOpacity { get; set; }
        public string LocalPagePath { get; set; }

        private string pageUrl;
        public string PageUrl
        {
            get { return pageUrl; }
            set
            {
                // The setter appends the query string from getParams, so ThreadInfo must be
                // assigned first. Assigning the value read back from the getter would append the
                // parameters a second time.
                pageUrl = value;
                if (!string.IsNullOrEmpty(pageUrl))
                    pageUrl = string.Format("{0}{1}", pageUrl, getParams());
            }
        }

        /// <summary>
        /// Called from checkComplete once the remote URL has been opened successfully.
        /// </summary>
        public void SetPageUrlToBrowser()
        {
            if (!string.IsNullOrEmpty(PageUrl))
                webBrowser.Navigate(PageUrl);
        }

        public void SetLocalPageUrlToBrowser()
        {
            if (!string.IsNullOrEmpty(LocalPagePath))
                webBrowser.Navigate(LocalPagePath);
        }

        private string regPath;
        public string RegPath
        {
            get { return regPath; }
            set { regPath = value; }
        }

        public bool IsStartAddin
        {
            get { return isStartAddin; }
            set { isStartAddin = value; }
        }

        /// <summary>
        /// Set to false when InitializeComponent or the sizing code throws; TryShow then disposes
        /// the form instead of using it.
        /// </summary>
        internal bool initialized = true;
        internal bool isClosed = false;

        private bool isStartAddin = true;
        public WebBrowserForm()
        {
            // The form registers itself as the instance before initialising, so even a failed
            // construction blocks TryShow until Dispose clears the field.
            instance = this;
            initialized = true;
            try
            {
                InitializeComponent();
                BackColor = Color.FromArgb(217, 217, 217);
                Padding = new Padding(0);
                // Exposes this form's public methods to script running in the loaded page.
                webBrowser.ObjectForScripting = this;
                // The form takes one of three fixed sizes by DPI. For example, 120 gives the base
                // 455x632, 144 gives 683x949 (about 1.5 times the base), and 192 or more gives
                // 910x1264 (twice the base).
                var dpi = GetDPI();
                if (dpi >= 192)
                {
                    Width = 910;
                    Height = 1264;
                }
                else if (dpi >= 144)
                {
                    Width = 683;
                    Height = 949;
                }
                else
                {
                    Width = 455;
                    Height = 632;
                }
            }
            catch (Exception)
            {
                initialized = false;
            }
        }

        /// <summary>
        /// Escape closes the form whether the key reaches the form itself or is caught first in the
        /// browser's PreviewKeyDown.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        void onWebBrowser_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        /// <summary>
        /// Any navigation error disposes the form, which clears instance so that a later TryShow
        /// can start again.
        /// </summary>
        void onWebBrowser_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Compares only the path part, case-insensitively, first against PageUrl and then against
        /// LocalPagePath; host and query string are ignored. If building a Uri from PageUrl throws,
        /// the exception is caught, the local path is not tried and the result is false.
        /// </summary>
        private bool isCorrectUrl(Uri uri)
        {
            try
            {
                if (uri.AbsolutePath.ToLower() == new Uri(PageUrl).AbsolutePath.ToLower())
                    return true;
                if (uri.AbsolutePath.ToLower() == new Uri(LocalPagePath).AbsolutePath.ToLower())
                    return true;
            }
            catch (Exception) { }

            return false;
        }

        void onWebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Only a page on an expected path leads to showing; any other page, for example after
            // a redirect, disposes the form.
            if (isCorrectUrl(e.Url))
                TryShowForm();
            else
                Dispose();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            isClosed = true;
            // A WParam of 1 is the value that WebBrowserOverlayForm.WndProc checks before it
            // closes and disposes itself, which ends the overlay's ShowDialog in showForm.
            NativeMethods.PostMessage(overlayForm.Handle, WebBrowserOverlayForm.WM_CLOSE_OVERLAY, new IntPtr(1), IntPtr.Zero);
        }

        static public void TryShow(AdxThreadInfo info, string pageUrl, string localPagePath,
            bool isStartAddin, string regPath)
        {
            // Overload that uses a black overlay at 0.3 opacity.
            TryShow(info, pageUrl, localPagePath, Color.Black, 0.3F, isStartAddin, regPath);
        }

        static public void TryShow(AdxThreadInfo info, string pageUrl, string localPagePath, Color overlayBackColor, float overlayOpacity,
            bool isStartAddin, string regPath)
        {
            // Order matters here. ThreadInfo is set before PageUrl because the PageUrl setter
            // reads it through getParams, and the handle is created before checkConnectionAsync so
            // that checkComplete can Invoke back onto this thread.
            if (instance != null)
                return;

            WebBrowserForm form = new WebBrowserForm();

            if (!form.initialized)
            {
                try
                {
                    // Disposing the failed form also resets the static instance.
                    form.Dispose();
                }
                catch (Exception) { }
                form = null;
                instance = null;
                return;
            }

            form.ThreadInfo = info;
            form.OverlayBackColor = overlayBackColor;
            form.OverlayOpacity = overlayOpacity;

            if (!form.IsHandleCreated)
                form.CreateHandle();

            form.LocalPagePath = localPagePath;
            form.PageUrl = pageUrl;

            form.IsStartAddin = isStartAddin;
            form.RegPath = regPath;
            form.checkConnectionAsync();
        }

        private void bringExcelToFront()
        {
            try { NativeMethods.SetForegroundWindow(new IntPtr(adxExcelUtils.Application.excelApp.Hwnd)); }
            catch (System.Exception) { }
        }

        private Win32WindowAdapter getOwner()
        {
            try { return new Win32WindowAdapter(new IntPtr(adxExcelUtils.Application.excelApp.Hwnd)); }
            catch (System.Exception) { }
            return null;
        }

        /// <summary>
        /// Returns Rectangle.Empty when the Excel window handle cannot be read or the call fails.
        /// </summary>
        private Rectangle getExcelWindowRect()
        {
            Rectangle result = Rectangle.Empty;
            try
            {
                NativeMethods.RECT rc;
                NativeMethods.GetWindowRect(new IntPtr(adxExcelUtils.Application.excelApp.Hwnd), out rc);
                result = new Rectangle(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);
            }
            catch (System.Exception) { }
            return result;
        }

        /// <summary>
        /// Centres this form on the Excel window and sizes the overlay to that window, trimmed to
        /// the screen's working area. For example, Excel at (0,0) sized 1920x1080 with a 455x632
        /// form gives a location of (732,224), because (1920-455)/2 and (1080-632)/2 use integer
        /// division. An overflow past the working area's bottom or right edge is subtracted from
        /// the height or width, and Padding, set to zero in the constructor, is added back.
        /// </summary>
        public void SetLocation()
        {
            Point newLocation = Point.Empty;
            Rectangle r = Rectangle.Empty;
            try
            {
                r = getExcelWindowRect();

                newLocation = new Point(r.Left + Convert.ToInt32((r.Width - Width) / 2),
                    r.Top + Convert.ToInt32((r.Height - Height) / 2));

                Screen screen = Screen.FromPoint(newLocation);

                if (screen != null)
                {
                    if (r.Bottom > screen.WorkingArea.Bottom)
                        r.Height = r.Height - (r.Bottom - screen.WorkingArea.Bottom) + Padding.Vertical;
                }

                if (screen != null)
                {
                    if (r.Right > screen.WorkingArea.Right)
                        r.Width = r.Width - (r.Right - screen.WorkingArea.Right) + Padding.Horizontal;
                }
            }
            catch (System.Exception) { }
            // With an empty Excel rectangle the overlay is centred on screen; otherwise it takes
            // the trimmed rectangle.
            if (r.IsEmpty && overlayForm != null)
                overlayForm.StartPosition = FormStartPosition.CenterScreen;
            else
                if (overlayForm != null)
                {
                    StartPosition = FormStartPosition.Manual;
                    overlayForm.Location = r.Location;
                    overlayForm.Size = r.Size;
                }
            // newLocation is still Point.Empty only if the try block threw before computing it; in
            // that case the form is centred on screen.
            if (newLocation.IsEmpty)
                StartPosition = FormStartPosition.CenterScreen;
            else
            {
                StartPosition = FormStartPosition.Manual;
                Location = newLocation;
            }
        }

        /// <summary>
        /// Every size change, including SetFormSize called from page script, re-centres the form
        /// and the overlay over Excel.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetLocation();
        }

        /// <summary>
        /// The URL counts as reachable only if OpenRead returns a stream. Any exception, such as a
        /// WebException for an error status or a failed lookup, gives false, and the finally block
        /// closes the stream and client on every path.
        /// </summary>
        private bool checkConnection()
        {
            if (string.IsNullOrEmpty(PageUrl))
                return false;

            WebClient client = null;
            Stream stream = null;
            try
            {
                client = new WebClient();
                stream = client.OpenRead(PageUrl);
                if (stream != null)
                    return true;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                    stream = null;
                }
                if (client != null)
                    client.Dispose();
                client = null;
            }
            return false;
        }

        private void checkConnectionAsync()
        {
            // The request runs on a separate thread so that the calling thread is not blocked,
            // after a 100 ms pause; exceptions are swallowed and reported as false.
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(100);

                bool result = false;
                try
                {
                    result = checkConnection();
                }
                catch (System.Exception)
                {
                }

                checkComplete(result);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void checkComplete(bool result)
        {
            // Re-enters itself on the form's thread through Invoke, because navigation and Dispose
            // must run on the thread that created the handle.
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(checkComplete), new object[] { result });
                return;
            }
            // The local file is used only when the remote check failed and the file exists;
            // otherwise the form is disposed, unless it is already disposed.
            if (result)
                SetPageUrlToBrowser();
            else if (!string.IsNullOrEmpty(LocalPagePath) && File.Exists(LocalPagePath))
                SetLocalPageUrlToBrowser();
            else if (!IsDisposed)
                Dispose();
        }

        // JavaScript

        public void TryShowForm()
        {
            // If the named mutex already exists, in this or another process, the call gives up
            // instead of waiting. Otherwise it creates the mutex, waits up to 5000 ms, pauses one
            // second and calls showForm. Because showForm blocks until the dialog closes, the
            // mutex is held for the whole time the dialog is up.
            if (isShown)
                return;
            Thread thread = new Thread(() =>
            {
                Mutex mutex = null;
                try { mutex = Mutex.OpenExisting(buy_now_mutex); }
                catch { mutex = null; }
                if (mutex != null)
                {
                    mutex = null;
                    return;
                }
                Mutex new_mutex = new Mutex(false, buy_now_mutex);
                try
                {
                    if (new_mutex.WaitOne(5000))
                    {
                        Thread.Sleep(1000);
                        showForm();
                        new_mutex.ReleaseMutex();
                        new_mutex.Close();
                        new_mutex = null;
                    }
                    else
                        new_mutex = null;
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("### ### ERROR " + e.Message);
                }
            });
            thread.Start();
        }

        void showForm()
        {
            // Invoke makes the background thread from TryShowForm wait here until the dialog
            // sequence has finished on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new Action(showForm));
                return;
            }
            // -4140 is only the starting value. excelHasActiveWindow returns false without
            // changing it when there is no application, no active window or the call throws, and
            // showForm then gives up. A false result with any other state starts TryShowForm
            // again.
            var wState = -4140;
            if (excelHasActiveWindow(ref wState))
            {
                if (wState == -4140)
                    return;

                // In add-in start mode Excel is brought to the foreground before the overlay
                // appears.
                if (IsStartAddin)
                    bringExcelToFront();
                isShown = true;
                // The overlay is the dialog shown here, and its OnShown shows this form modally on
                // top of it. ShowDialog therefore returns only after this form has closed and its
                // posted message has closed the overlay.
                overlayForm = new WebBrowserOverlayForm(OverlayBackColor, OverlayOpacity);
                overlayForm.OwnerForm = this;
                Rectangle r = getExcelWindowRect();
                if (!r.IsEmpty)
                {
                    overlayForm.StartPosition = FormStartPosition.Manual;
                    overlayForm.Location = r.Location;
                    overlayForm.Size = r.Size;
                }
                overlayForm.ShowDialog(null);
                // Each completed showing increments a DWORD counter under the regPath key of the
                // current user, creating the key if absent. amountOnDayAddin is used in start mode
                // and amountOnDayExcel otherwise; a missing value reads as "0", so the first
                // showing stores 1.
                if (IsStartAddin)
                {
                    RegistryKey regKey = null;
                    try
                    {
                        regKey = Registry.CurrentUser.OpenSubKey(regPath, true);
                        if (regKey == null)
                            regKey = Registry.CurrentUser.CreateSubKey(regPath);
                        if (regKey != null)
                        {
                            int i = Convert.ToInt32(regKey.GetValue("amountOnDayAddin", "0"));
                            regKey.SetValue("amountOnDayAddin", i + 1, RegistryValueKind.DWord);
                        }
                    }
                    finally
                    {
                        if (regKey != null)
                        {
                            regKey.Close();
                            regKey.Dispose();
                            regKey = null;
                        }
                    }
                }
                else
                {
                    RegistryKey regKey = null;
                    try
                    {
                        regKey = Registry.CurrentUser.OpenSubKey(regPath, true);
                        if (regKey == null)
                            regKey = Registry.CurrentUser.CreateSubKey(regPath);
                        if (regKey != null)
                        {
                            int i = Convert.ToInt32(regKey.GetValue("amountOnDayExcel", "0"));
                            regKey.SetValue("amountOnDayExcel", i + 1, RegistryValueKind.DWord);
                        }
                    }
                    finally
                    {
                        if (regKey != null)
                        {
                            regKey.Close();
                            regKey.Dispose();
                            regKey = null;
                        }
                    }
                }
                // Cleared only after the dialog closes, so TryShowForm calls made while it is
                // displayed are ignored.
                isShown = false;
            }
            else
            {
                if (wState == -4140)
                    return;
                TryShowForm();
            }
            return;
        }

        /// <summary>
        /// Reads WindowState late-bound through reflection on the COM ActiveWindow object. Returns
        /// false when the window is minimized, when the application or window is missing, or on any
        /// exception, and releases the COM reference in finally.
        /// </summary>
        private bool excelHasActiveWindow(ref int windowState)
        {
            object activeWindow = null;
            try
            {
                if (adxExcelUtils.Application == null)
                    return false;
                if (adxExcelUtils.Application.excelApp == null)
                    return false;
                activeWindow = adxExcelUtils.Application.excelApp.ActiveWindow;
                if (activeWindow != null)
                {
                    windowState = (int)((object)activeWindow.GetType().InvokeMember("WindowState", BindingFlags.GetProperty, null, activeWindow, null));
                    if (windowState == (int)Microsoft.Office.Interop.Excel.XlWindowState.xlMinimized)
                        return false;
                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (activeWindow != null)
                    adxUtils.ReleaseComObject(activeWindow);
                activeWindow = null;
            }
            return false;
        }
        public void SetFormSize(int width, int height)
        {
            // Callable from page script; the resulting OnSizeChanged re-centres the form.
            this.Size = new Size(width, height);
        }

        public void CloseForm()
        {
            this.Close();
        }

        /// <summary>
        /// Opens only absolute http or https URLs with the shell; other schemes, malformed strings
        /// and start failures are silently ignored.
        /// </summary>
        public void OpenLink(string url)
        {
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    Process.Start(uri.AbsoluteUri);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Used by the constructor to choose the form size and also callable from page script.
        /// </summary>
        public int GetDPI()
        {
            return Convert.ToInt32(DPIUtils.DPI);
        }

        public int GetTrialDays()
        {
            // Returns 0 when no ThreadInfo has been assigned.
            if (ThreadInfo == null)
                return 0;
            return ThreadInfo.TrialDays;
        }

        public void OpenSupportEmail()
        {
            if (ThreadInfo == null)
                return;
            Process.Start(ThreadInfo.GenerateSupportMail(null));
        }

        // /JavaScript

        protected override void Dispose(bool disposing)
        {
            // The native handle is destroyed first, then instance is cleared so that TryShow can
            // build a new form; adxExcelUtils.ReleaseMemory runs after base disposal.
            try
            {
                if (this.IsHandleCreated)
                    this.DestroyHandle();
            }
            catch (System.Exception) { }

            instance = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            adxExcelUtils.ReleaseMemory();
        }

        #region Windows Form Designer generated code

        private IContainer components;
        /// <summary>
        /// WebBrowser2 supplies the NavigateError event wired below, which the plain WebBrowser
        /// control does not have.
        /// </summary>
        private WebBrowser2 webBrowser;

        /// <summary>
        /// The page has no context menu, drag-and-drop or scrollbars, and script errors are
        /// suppressed; the three handlers wired here decide between showing, closing and disposing
        /// the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser2();
            this.SuspendLayout();

            this.webBrowser.AllowNavigation = false;
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new Size(455, 632);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.NavigateError += new WebBrowserNavigateErrorEventHandler(onWebBrowser_NavigateError);
            this.webBrowser.Navigated += new WebBrowserNavigatedEventHandler(onWebBrowser_Navigated);
            this.webBrowser.PreviewKeyDown += new PreviewKeyDownEventHandler(onWebBrowser_PreviewKeyDown);

            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(455, 632);
            this.Controls.Add(this.webBrowser);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "WebBrowserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Builds a query string from the add-in code, version, trial days, OS version and, when an
        /// Excel application is known, its version and bitness, with each value escaped by
        /// Uri.EscapeDataString. The first pair gets "?" and later pairs get "&amp;", for example
        /// ?addin=a&amp;version=1.0&amp;trialdays=14. Returns an empty string when ThreadInfo is
        /// null.
        /// </summary>
        private string getParams()
        {
            if (ThreadInfo == null)
                return "";

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("addin", ThreadInfo.Properties.ProductUrlCode);
            parameters.Add("version", ThreadInfo.Properties.ProductVersion);
            parameters.Add("trialdays", ThreadInfo.TrialDays.ToString());
            parameters.Add("osversion", Environment.OSVersion.VersionString);
            if (adxExcelUtils.Application != null)
                parameters.Add("idoffice", string.Format("{0}x{1}", adxExcelUtils.Application.ProductVersion, adxExcelUtils.Application.Is64bit ? "64" : "86"));
            string param = string.Empty;
            foreach (string key in parameters.Keys)
            {
                if (string.IsNullOrEmpty(param))
                    param += "?";
                else
                    param += "&";
                param += string.Format("{0}={1}", key, Uri.EscapeDataString(parameters[key]));
            }
            return param;
        }
    }

    /// <summary>
    /// Borderless translucent form laid over the Excel window behind the page; it is not activated
    /// when shown and is never topmost.
    /// </summary>
    [ComVisible(false)]
    public class WebBrowserOverlayForm : Form
    {
        /// <summary>
        /// Custom message ID; WndProc closes the overlay only when this message arrives with WParam
        /// 1.
        /// </summary>
        internal const int WM_CLOSE_OVERLAY = 1056;

        /// <summary>
        /// Form to show modally once the overlay is visible; it is set to null after that form is
        /// disposed.
        /// </summary>
        public WebBrowserForm OwnerForm;
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public WebBrowserOverlayForm(Color backColor, float opacity)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = false;
            BackColor = backColor;
            Opacity = opacity;
        }

        protected override void WndProc(ref Message m)
        {
            // Base processing runs first, then the close message closes and disposes the overlay.
            base.WndProc(ref m);
            if (m.Msg == WM_CLOSE_OVERLAY && m.WParam == new IntPtr(1))
            {
                this.Close();
                this.Dispose();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // OnShown does not return until the page form closes, because that form runs modally
            // with this overlay as owner. Disposing it afterwards also resets WebBrowserForm's
            // static instance.
            if (OwnerForm != null)
            {
                OwnerForm.SetLocation();
                OwnerForm.ShowDialog(this);
                OwnerForm.Dispose();
                OwnerForm = null;
            }
        }
    }

    /// <summary>
    /// Carries the details of a failed navigation, all settable, including the Cancel flag.
    /// </summary>
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        private string urlValue;
        private string frameValue;
        private int statusCodeValue;
        private bool cancelValue;

        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
        {
            this.urlValue = url;
            this.frameValue = frame;
            this.statusCodeValue = statusCode;
            this.cancelValue = cancel;
        }

        public string Url
        {
            get { return urlValue; }
            set { urlValue = value; }
        }
        public string Frame
        {
            get { return frameValue; }
            set { frameValue = value; }
        }
        public int StatusCode
        {
            get { return statusCodeValue; }
            set { statusCodeValue = value; }
        }
        public bool Cancel
        {
            get { return cancelValue; }
            set { cancelValue = value; }
        }
    }
}
