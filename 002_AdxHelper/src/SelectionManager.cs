/*
 * Drives a range-picking flow between a wizard form and the XLMAIN windows of the same process.
 * StartTracking installs a call-window-procedure hook, a get-message hook, a dispatcher and a
 * subclass. A click that an XLMAIN window answers with an HTERROR hit test opens the input box,
 * and the range dialog of class bosa_sdm_XL9 is captured and collapsed to zero height. Address
 * text read from its EDTBX edit is reported through RangeSelected. Dragging over an EXCEL7 sheet
 * can swap the wizard for a SelectionEditor, and Escape, a left-button release or activating the
 * wizard closes the box and raises ShowSelection.
 */
using ObroVik.NativeMethods;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using WinAPI = ObroVik.NativeMethods.WinAPI;

namespace AdxHelper
{
    public class SelectionManager
    {
        private CustomHookEx callWndProcHook;
        private CustomHookEx getMessageHook;
        private AsyncDispatcher asyncDispatcher;
        private CustomSubclass subclass;

        private const string xlMainClass = "XLMAIN";
        private const string xlSelectRangeClass = "bosa_sdm_XL9";
        private const string xlSelectRangeEditClass = "EDTBX";
        private const string xlDeskClass = "XLDESK";
        private const string xlSheetClass = "EXCEL7";

        /// <summary>
        /// Handle of the captured range dialog; zero when none is open.
        /// </summary>
        private IntPtr xlRangeDialog = IntPtr.Zero;
        /// <summary>
        /// Set by ShowInputBox and cleared by CloseInputBox; it gates re-entry into ShowInputBox
        /// and every close path.
        /// </summary>
        private bool rangeDialogActive = false;
        private bool enabled = true;
        /// <summary>
        /// Follows WM_ACTIVATEAPP so clicks on the main window are acted on only while this
        /// application is active.
        /// </summary>
        private bool isHostActive = true;
        /// <summary>
        /// Set while the posted callback reads the edit text itself, so the WM_GETTEXT that read
        /// generates is not queued again.
        /// </summary>
        private bool getTextFlag;

        private IntPtr xlMain = IntPtr.Zero;
        private IntPtr xlMainStart = IntPtr.Zero;
        private IntPtr xlDesk = IntPtr.Zero;
        private string xlAddress = String.Empty;
        /// <summary>
        /// Screen position of the last left-button press; Point.Empty means no press is being
        /// tracked.
        /// </summary>
        private Point downPos = Point.Empty;

        private IntPtr wizardHandle = IntPtr.Zero;
        private Form wizard;
        /// <summary>
        /// Caches wizard.Handle on first use; reading Form.Handle creates the window handle if it
        /// does not exist yet.
        /// </summary>
        private IntPtr WizardHandle
        {
            get
            {
                if (wizardHandle == IntPtr.Zero && wizard != null)
                    wizardHandle = wizard.Handle;
                return wizardHandle;
            }
        }
        private bool isEditorActive = false;
        private Cursor xlCursor;
        private SelectionEditor editor;

        /// <summary>
        /// Form mode closes the box as soon as a left-button release leaves a sheet address.
        /// </summary>
        private SelectionMode mode = SelectionMode.Form;

        public Boolean Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        public Boolean Active
        {
            get { return rangeDialogActive; }
        }

        public event Action<String> RangeSelected;
        public event Action ShowRangeDialog;
        public event Action<String, Boolean> ShowSelection;

        /// <summary>
        /// The cursor is chosen once here from the current DPI, so later DPI changes do not swap
        /// it.
        /// </summary>
        internal SelectionManager(Form target)
        {
            wizard = target;
            enabled = true;
            isHostActive = true;
            xlCursor = Utils.GetCursor(getCursorResourceName());
        }

        /// <summary>
        /// Picks the cursor scaled for the DPI relative to 96: 144 DPI selects the 150 cursor, and
        /// 130 DPI falls to the 125 one.
        /// </summary>
        private String getCursorResourceName()
        {
            if (Utils.DPI >= 192) return "AdxHelper.Resources.range-cursor-200.cur";
            if (Utils.DPI >= 168) return "AdxHelper.Resources.range-cursor-175.cur";
            if (Utils.DPI >= 144) return "AdxHelper.Resources.range-cursor-150.cur";
            if (Utils.DPI >= 120) return "AdxHelper.Resources.range-cursor-125.cur";
            return "AdxHelper.Resources.range-cursor-100.cur";
        }

        internal void Dispose()
        {
            StopTracking();
        }

        /// <summary>
        /// Creates the hooks, dispatcher and subclass that the callbacks below use; ShowInputBox,
        /// CloseInputBox and ShowEditor also need the dispatcher.
        /// </summary>
        internal void StartTracking()
        {
            callWndProcHook = new CustomHookEx((int)WinAPI.HookTypes.WH_CALLWNDPROC);
            callWndProcHook.OnCallback += OnCallWndProcHook;

            getMessageHook = new CustomHookEx((int)WinAPI.HookTypes.WH_GETMESSAGE);
            getMessageHook.OnCallback += OnGetMessageHookCallback;

            asyncDispatcher = new AsyncDispatcher();

            subclass = new CustomSubclass();
            subclass.OnCallWndProc += OnSubclassCallWndProc;
        }

        internal void StopTracking()
        {
            // Closes any open range dialog first; the remaining members are each null-checked and
            // cleared, so a second call disposes nothing twice.
            Extensions.Post(WinAPI.Messages.WM_CLOSE, xlRangeDialog, IntPtr.Zero, IntPtr.Zero);

            if (asyncDispatcher != null)
            {
                asyncDispatcher.Dispose();
                asyncDispatcher = null;
            }
            if (callWndProcHook != null)
            {
                callWndProcHook.Dispose();
                callWndProcHook = null;
            }
            if (getMessageHook != null)
            {
                getMessageHook.Dispose();
                getMessageHook = null;    
            }
            if (subclass != null)
            {
                subclass.Dispose();
                subclass = null;
            }
            if (editor != null)
            { 
                editor.Dispose();
                editor = null;
            }
        }

        private IntPtr OnSubclassCallWndProc(
                        IntPtr hwnd, UInt32 uMsg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            try
            {
                // The subclass swallows WM_CLOSE for the wizard, forces the range cursor, and
                // zeroes the range dialog's height on every position change so it stays collapsed.
                switch ((WinAPI.Messages)uMsg)
                {
                    case WinAPI.Messages.WM_CLOSE:
                        if (hwnd == WizardHandle)
                            handled = true;
                        break;
                    case WinAPI.Messages.WM_SETCURSOR:
                        if (xlCursor != null)
                        {
                            WinAPI.SetCursor(xlCursor.Handle);
                        }
                        // Marked handled even without a loaded cursor, so the window's own cursor
                        // handling is skipped either way.
                        handled = true;
                        break;
                    case WinAPI.Messages.WM_WINDOWPOSCHANGING:
                        if (hwnd == xlRangeDialog)
                        {
                            WinAPI.WINDOWPOS pos = (WinAPI.WINDOWPOS)Marshal.PtrToStructure(
                                                        lParam, typeof(WinAPI.WINDOWPOS));
                            pos.cy = 0;
                            Marshal.StructureToPtr(pos, lParam, false);
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
            subclass.Handle = IntPtr.Zero;
            return IntPtr.Zero;
        }

        private int OnCallWndProcHook(Int32 code, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // Only HC_ACTION calls are examined, and nothing runs while Enabled is false;
            // exceptions are swallowed so the hook still returns 0.
            if (code == (int)WinAPI.HookConst.HC_ACTION && enabled)
            {
                try
                {
                    WinAPI.CWPSTRUCT data = (WinAPI.CWPSTRUCT)Marshal.PtrToStructure(
                                                lParam, typeof(WinAPI.CWPSTRUCT));
                    switch ((WinAPI.Messages)data.message)
                    {
                        case WinAPI.Messages.WM_SETCURSOR:
                            // For WM_SETCURSOR the high word of lParam carries the mouse message
                            // and the low word the hit-test code; the negative HTERROR constant is
                            // masked to 16 bits so it can match the unsigned low word.
                            int _msg = (int)(data.lParam.ToInt32() >> 16);
                            int _hittest = (int)(data.lParam.ToInt32() & 0xFFFF);
                            bool _mouseDown = (_msg == (int)WinAPI.Messages.WM_LBUTTONDOWN); // 513
                            bool _mouseMove = (_msg == (int)WinAPI.Messages.WM_MOUSEMOVE); // 512
                            if ((_mouseDown || _mouseMove) && _hittest == ((int)WinAPI.HitTestValues.HTERROR & 0xFFFF) &&
                                isHostActive && WinAPI.GetWindowClassName(data.hWnd) == xlMainClass)
                            {
                                // On the first matching event the main window is remembered,
                                // ShowInputBox is posted only for a button press, and the window
                                // is subclassed so its cursor is replaced.
                                if (!rangeDialogActive)
                                {
                                    xlMain = data.hWnd;
                                    if (!rangeDialogActive && _mouseDown)
                                        asyncDispatcher.PostCallback(
                                            delegate(Object param) { ShowInputBox(); }, null);
                                    subclass.Handle = data.hWnd;
                                }
                                // Every press, even while the dialog is already open, records the
                                // start point used for drag detection.
                                if (_mouseDown)
                                    downPos = Control.MousePosition;
                            }
                            break;
                        case WinAPI.Messages.WM_WINDOWPOSCHANGING:
                            WinAPI.WINDOWPOS wndpos = (WinAPI.WINDOWPOS)Marshal.PtrToStructure(
                                                        data.lParam, typeof(WinAPI.WINDOWPOS));
                            String cls = WinAPI.GetWindowClassName(data.hWnd);
                            // Any visible XLMAIN window that is being moved or sized becomes the
                            // current main window.
                            if (cls == xlMainClass && WinAPI.IsWindowVisible(data.hWnd))
                                xlMain = data.hWnd;
                            if (cls == xlSelectRangeClass)
                            {
                                // The wizard is re-enabled if needed so it stays usable beside the
                                // range dialog; the dialog handle is kept for closing and
                                // subclassed for collapsing.
                                if (!WinAPI.IsWindowEnabled(WizardHandle))
                                    WinAPI.EnableWindow(WizardHandle, true);
                                xlRangeDialog = data.hWnd;
                                subclass.Handle = data.hWnd;
                            }
                            break;
                        case WinAPI.Messages.WM_ACTIVATEAPP:
                            isHostActive = data.wParam != IntPtr.Zero;
                            break;
                        case WinAPI.Messages.WM_ACTIVATE:
                            // Activation of the wizard closes the box; outside Form mode it stays
                            // open while the editor is shown.
                            if (data.wParam.ToInt32() > 0 && data.hWnd == WizardHandle)
                            {
                                if (!isEditorActive || mode == SelectionMode.Form)
                                {
                                    CloseInputBox(false);
                                }
                            }
                            break;
                        case WinAPI.Messages.WM_NCACTIVATE:
                            if (data.wParam.ToInt32() > 0 && data.hWnd == WizardHandle)
                            {
                                if (!isEditorActive || mode == SelectionMode.Form)
                                    CloseInputBox(false);
                            }
                            break;
                        case WinAPI.Messages.WM_GETTEXT:
                            // Reading the caption inside the posted callback sends another
                            // WM_GETTEXT to the same edit, which reaches this hook again, and
                            // getTextFlag stops that loop. The edit handle is rechecked because
                            // the dialog can close before the callback runs.
                            if (WinAPI.GetWindowClassName(data.hWnd) == xlSelectRangeEditClass && !getTextFlag)
                            {
                                asyncDispatcher.PostCallback(
                                    delegate(Object param)
                                    {
                                        IntPtr editHandle = (IntPtr)param;
                                        if (WinAPI.IsWindow(editHandle))
                                        {
                                            getTextFlag = true;
                                            // Example: '=$A$1:$B$3' becomes 'A1:B3' before it is
                                            // stored and reported.
                                            xlAddress = TrimAddress(WinAPI.GetWindowCaption(editHandle));
                                            DoRangeSelected(xlAddress);
                                            getTextFlag = false;
                                        }
                                    }, data.hWnd);
                            }
                            break;
                        case WinAPI.Messages.WM_EXITSIZEMOVE:
                            // After the wizard is moved, visible XLMAIN windows are disabled again
                            // after a delay of 10.
                            if (data.hWnd == WizardHandle)
                            {
                                asyncDispatcher.PostCallback(
                                    delegate(Object param)
                                    {
                                        EnableWindows(xlMainClass, false);
                                    }, null, 10);
                            }
                            break;
                        default:
                            break;
                    }
  
                }
                catch (Exception)
                {
                }
            }
            return 0;
        }

        private int OnGetMessageHookCallback(Int32 code, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // PM_REMOVE limits the hook to messages actually taken off the queue, so a message
            // that is only peeked is not handled.
            if (code == (int)WinAPI.HookConst.HC_ACTION && enabled && wParam == (IntPtr)WinAPI.PM_REMOVE)
            {
                WinAPI.MSG data = (WinAPI.MSG)Marshal.PtrToStructure(lParam, typeof(WinAPI.MSG));
                switch ((WinAPI.Messages)data.message)
                {
                    case WinAPI.Messages.WM_CLOSE:
                        break;
                    case WinAPI.Messages.WM_KEYDOWN:
                        // Escape closes the box as a cancel, which ShowSelection receives as true.
                        if (data.wParam.ToInt32() == (int)System.Windows.Forms.Keys.Escape)
                        {
                            CloseInputBox(true);
                        }
                        break;
                    case WinAPI.Messages.WM_LBUTTONDOWN:
                        if (WinAPI.GetWindowClassName(data.hwnd) == xlSheetClass)
                        {
                            downPos = Control.MousePosition;
                        }
                        break;
                    case WinAPI.Messages.WM_LBUTTONUP:
                        // A release ends an editor drag. Otherwise, in Form mode with the box open
                        // and an address part after any '!' prefix, the box closes after a delay
                        // of 30.
                        if (editor != null)
                        {
                            ShowEditor(false);
                        }
                        else
                        if (mode == SelectionMode.Form && 
                            ShortAddress(xlAddress) != String.Empty && rangeDialogActive)
                        {
                            asyncDispatcher.PostCallback(
                                delegate(object p)
                                {
                                    CloseInputBox(false);
                                }, null, 30);
                        }
                        // Clearing the press point stops drag detection until the next press.
                        downPos = Point.Empty;
                        break;
                    case WinAPI.Messages.WM_MOUSEMOVE:
                        if (rangeDialogActive && data.wParam == (IntPtr)WinAPI.PM_REMOVE)
                        {
                            String cls = WinAPI.GetWindowClassName(data.hwnd);
                            // A drag starts the editor only when an address has already been read,
                            // over a sheet window, and after a recorded press.
                            if (!String.IsNullOrEmpty(xlAddress) && cls == xlSheetClass && downPos != Point.Empty)
                            {
                                Point currPos = Control.MousePosition;
                                // Example: a press at (100,100) and a move to (112,103) passes,
                                // since 12 exceeds 10 on X.
                                if (Math.Abs(currPos.X - downPos.X) > 10 || Math.Abs(currPos.Y - downPos.Y) > 10)
                                {
                                    WinAPI.RECT rect;
                                    WinAPI.GetWindowRect(data.hwnd, out rect);
                                    int _formulaHeight = 28;
                                    // The press must lie inside the sheet rectangle minus its
                                    // bottom 28 pixels; presses in that strip do not start the
                                    // editor.
                                    if (Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom - _formulaHeight).Contains(downPos))
                                    {
                                        ShowEditor(true);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return 0;
        }

        private void ShowInputBox()
        {
            // The posted callback replays the click into the sheet child of the main window: a
            // mouse activation, then a left-button press at the cursor's client position.
            asyncDispatcher.PostCallback(
                delegate(Object param)
                {                
                    IntPtr dataHandler = WinAPI.FindChildWindow(xlMain, String.Empty, xlSheetClass, true);
                    if (dataHandler != IntPtr.Zero)
                    {
                        int flags = 33619969;
                        Extensions.Post(WinAPI.Messages.WM_MOUSEACTIVATE, dataHandler, xlMain, (IntPtr)flags);
                        Point currPos = Control.MousePosition;
                        WinAPI.WINDOWINFO wi;
                        WinAPI.GetWindowInfo(dataHandler, out wi);
                        // The press position is packed as x in the low word and y in the high
                        // word: cursor (500,300) with client origin (200,150) gives 300 | (150 <<
                        // 16).
                        flags = (currPos.X - wi.rcClient.Left) | ((currPos.Y - wi.rcClient.Top) << 16);
                        Extensions.Post(WinAPI.Messages.WM_LBUTTONDOWN, dataHandler, (IntPtr)1, (IntPtr)flags);
                    }
                }, null);

            // These lines run before the posted callback, so the flag is already set when the
            // replayed click arrives.
            rangeDialogActive = true;
            xlAddress = string.Empty;
            // Reads the wizard's owner window through GWL_HWNDPARENT.
            xlMainStart = WinAPI.GetWindowLongCheckUnicode(wizardHandle, (int)WinAPI.GWL.GWL_HWNDPARENT);
            if (ShowRangeDialog != null)
                ShowRangeDialog();
        }

        private void CloseInputBox(Boolean cancel)
        {
            // Only the first call after opening acts; the flag is cleared before anything is
            // posted, so re-entrant calls do nothing.
            if (rangeDialogActive)
            {
                rangeDialogActive = false;
                Extensions.Post(WinAPI.Messages.WM_CLOSE, xlRangeDialog, IntPtr.Zero, IntPtr.Zero);
                asyncDispatcher.PostCallback(
                    delegate(Object p)
                    {
                        WinAPI.SetCursor(Cursors.Default.Handle);
                    }, null);
                // After a delay of 50 the XLMAIN windows are disabled, and ShowSelection gets the
                // address read by then together with the cancel flag; the address is then reset.
                asyncDispatcher.PostCallback(
                    delegate(object param)
                    {
                        EnableWindows(xlMainClass, false);
                        rangeDialogActive = false;
                        if (!String.IsNullOrEmpty(xlAddress) && ShowSelection != null)
                            ShowSelection(xlAddress, cancel);
                        xlAddress = string.Empty;
                    }, null, 50);
                // The handle is cleared right away; the WM_CLOSE above was posted with the old
                // value.
                xlRangeDialog = IntPtr.Zero;
            }
        }

        private void ShowEditor(Boolean visible)
        {
            // Showing creates the editor once and hides the wizard. Hiding disposes the editor,
            // shows the wizard again and returns activation to the range dialog if it still
            // exists. Both run on the dispatcher.
            if (visible)
            {
                asyncDispatcher.PostCallback(
                    delegate(object param)
                    {
                        if (editor == null)
                        {
                            editor = new SelectionEditor(wizard);
                            isEditorActive = true;
                            wizard.Visible = false;
                            editor.Show();
                        }   
                    }, null);
            }
            else
            { 
                asyncDispatcher.PostCallback(
                    delegate(object param)
                    {
                        if (editor != null)
                        {
                            editor.Hide();
                            editor.Dispose();
                        }
                        editor = null;
                        wizard.Visible = true;
                        if (WinAPI.IsWindow(xlRangeDialog))
                            WinAPI.SetActiveWindow(xlRangeDialog);
                        isEditorActive = false;
                    }, null);
            }
        }

        /// <summary>
        /// Raises RangeSelected and mirrors the address into the editor when one is shown.
        /// </summary>
        private void DoRangeSelected(String address)
        {
            if (RangeSelected != null)
                RangeSelected(address);
            if (editor != null)
                editor.RangeAddress = address;
        }

        public static void EnableXlMainWindows(Boolean enable)
        {
            EnableWindows(xlMainClass, enable);
        }

        /// <summary>
        /// Enumerates top-level windows and toggles only the visible ones of this process whose
        /// class matches exactly; returning true continues the enumeration.
        /// </summary>
        public static void EnableWindows(String className, Boolean enable)
        {
            uint pwID = 0;
            uint pID = WinAPI.GetCurrentProcessId();

            WinAPI.EnumWindows(
                delegate(IntPtr hwnd, IntPtr lParam)
                {
                    WinAPI.GetWindowThreadProcessId(hwnd, out pwID);
                    if (pID == pwID)
                    {
                        String cls = WinAPI.GetWindowClassName(hwnd);
                        if (cls == className && WinAPI.IsWindowVisible(hwnd))
                        {
                            WinAPI.EnableWindow(hwnd, enable);
                        }
                    }
                    return true;
                }, IntPtr.Zero);
        }

        private String TrimAddress(String address)
        {
            // All leading '=' signs and every '$' are removed, so '=Sheet1!$A$1' becomes
            // 'Sheet1!A1'.
            return address.TrimStart(new char[] { '=' }).Replace("$", String.Empty);
        }

        private String ShortAddress(String address)
        {
            // Returns the text after the first '!', or the input unchanged when there is none:
            // 'Sheet1!A1:B2' gives 'A1:B2', and null or empty come back as given.
            String s = address;
            if (!String.IsNullOrEmpty(address))
            {
                int indx = address.IndexOf('!');
                if (indx >= 0)
                    s = address.Substring(indx + 1);
            }
            return s;
        }
    }
}
