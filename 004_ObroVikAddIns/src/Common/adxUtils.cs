/*
 * Static helpers for the add-in's WinForms and COM code: tooltip workarounds, COM object release,
 * assembly version and folder lookup, running-object lookup, recursive enabling, and sizing of a
 * tree list. The tree-list and SetState helpers work entirely through reflection, so they fail at
 * run time if a named member is absent. The only shared state is the three public
 * TreeListBottomOffset fields, which callers pass to ResizeTree.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

namespace ObroVik.AddIns.Common
{
    [ComVisible(false)]
    public static class adxUtils
    {
        /// <summary>
        /// Необходимо вызывать, когда toolTip.AutoPopDelay должен быть больше 5 секунд
        /// </summary>
        public static void Fix9728ToShowToolTip(Control control)
        {
            // Invokes the non-public SetState method of the control's runtime type with a fixed
            // flag and false.
            control.GetType().InvokeMember(
                            "SetState",
                            BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                            null,
                            control,
                            new Object[] { 0x00080000, false });
        }
        //метод исправляет "косяк" с ToolTip в указанном контроле, когда текст в подсказке не укладывается в один бокс
        public static void Fix8231(ToolTip toolTip, IWin32Window w)
        {
            // Runs one Show and Hide cycle with a single-space text on w; the tooltip text set for
            // the control is not changed.
            toolTip.Show(" ", w);
            toolTip.Hide(w);
        }

        public static bool Is64BitProcess
        {
            get
            {
                // Pointer size is 8 bytes only in a 64-bit process.
                return (IntPtr.Size == 8);
            }
        }

        public static int ReleaseComObject(object o)
        {
            // A null object returns 0 instead of throwing, and so does an object that is not a COM
            // object (Mono throws for those).
            if (o != null && Marshal.IsComObject(o))
                return Marshal.ReleaseComObject(o);
            else return 0;
        }

        public static int GetIUnknownReferenceCount([System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "comobject")] object comobject)
        {
            // GetIUnknownForObject adds a reference to the pointer, and Marshal.Release below
            // gives it back. The returned value is the count reported by Marshal.ReleaseComObject,
            // which also lowers the RCW count by one.
            IntPtr Unknown1 = Marshal.GetIUnknownForObject(comobject);
            Marshal.GetObjectForIUnknown(Unknown1);
            Marshal.Release(Unknown1);
            return Marshal.ReleaseComObject(comobject);
        }

        public static string CultureNumberDecimalSeparator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        public static string CultureNumberGroupSeparator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator; }
        }

        public static Version GetVersionOfMainAssembly()
        {
            var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Stack frames run from innermost to outermost, and Distinct keeps first appearances
            // in that order. Last therefore picks the outermost assembly on the stack that lists
            // the executing assembly among its references. If no assembly qualifies, Last throws
            // InvalidOperationException.
            return GetVersion(new StackTrace().GetFrames().Select(x => x.GetMethod().ReflectedType.Assembly).Distinct().Where(x => x.GetReferencedAssemblies().Any(y => y.FullName == currentAssembly.FullName)).Last());
        }

        public static Version GetVersion(Assembly ass)
        {
            // Round-trips through text to return a separate Version instance.
            return new Version(ass.GetName().Version.ToString());
        }

        [Obsolete("В качестве замены в Consts добавить св-во public static Version ProductVersion{ get { return typeof(Consts).Assembly.GetName().Version; } }")]
        public static string GetAppVersion()
        {
            System.Version exeVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Gives the four-part version text, for example 1.2.3.4.
            return String.Format("{0}.{1}.{2}.{3}", exeVersion.Major, exeVersion.Minor, exeVersion.Build, exeVersion.Revision);
        }

        [Obsolete("В качестве замены в Consts добавить св-во \npublic static string ProductDirectory\n{\n\tget\n\t{\n\t\treturn AddinsCommon.adxUtils.GetAssemblyDirectory(typeof(Consts).Assembly);\n\t}\n}")]
        public static string GetAppDirectory()
        {
            UriBuilder uriCodeBaseBuilder = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uriCodeBaseBuilder.Path));
        }

        public static string GetAssemblyDirectory(System.Reflection.Assembly assembly)
        {
            UriBuilder uriCodeBaseBuilder = new UriBuilder(assembly.CodeBase);
            // CodeBase is a file URI whose path comes escaped, so Uri.UnescapeDataString turns %20
            // back into a space before the directory name is taken.
            return Path.GetDirectoryName(Uri.UnescapeDataString(uriCodeBaseBuilder.Path));
        }

        public static object GetActiveOleObject(string progID)
        {
            object oleObj = null;
            try
            {
                oleObj = Marshal.GetActiveObject(progID);
            }
            catch (COMException err)
            {
                // One specific ErrorCode from GetActiveObject is mapped to a null result; any
                // other COMException propagates to the caller.
                if (-2147221021 == err.ErrorCode)
                    oleObj = null;
                else
                    throw;
            }
            return oleObj;
        }

        public static void EnableControl(Control control, bool enabled)
        {
            if (control.IsHandleCreated)
                ObroVik.AddIns.Windows.NativeMethods.EnableWindow(control.Handle, enabled);

            // Besides the native window state, this variant also sets Enabled on
            // AdxControls.Button so its managed property follows.
            if (control is ObroVik.AddIns.AdxControls.Button)
                (control as ObroVik.AddIns.AdxControls.Button).Enabled = enabled;

            if (control.Controls == null) return;
            if (control.Controls.Count == 0) return;
            foreach (Control c in control.Controls)
                EnableControl(c, enabled);
        }

        public static Control GetMainParent(Control control)
        {
            Control res = control;
            // Walks Parent links up to the topmost control; a control without a parent returns
            // itself.
            while (res.Parent != null)
                res = res.Parent;
            return res;
        }

        /// <summary>
        /// Public mutable statics holding unscaled bottom offsets for ResizeTree's bottomOffset100
        /// argument.
        /// </summary>
        public static int TreeListBottomOffset64 = 64;
        public static int TreeListBottomOffset56 = 56;
        public static int TreeListBottomOffset89 = 89;

        public static void ResizeTree(object treeList, int bottomOffset100)
        {
            // All tree members are reached by reflection, and nothing is resized when the tree has
            // no parent.
            object parent = treeList.GetType().InvokeMember("Parent", System.Reflection.BindingFlags.GetProperty, null, treeList, null);
            if (parent != null)
            {
                Control p = parent as Control;

                int bottomOffset = DPIUtils.GetSizeFromDpiInt(bottomOffset100);

                // Any non-zero BorderStyle counts as 2 pixels, and visible horizontal lines add 1
                // pixel to each row.
                int borderStyle = (int)treeList.GetType().InvokeMember("BorderStyle", System.Reflection.BindingFlags.GetProperty, null, treeList, null) == 0 ? 0 : 2;
                object optionsView = treeList.GetType().InvokeMember("OptionsView", System.Reflection.BindingFlags.GetProperty, null, treeList, null);
                int border = ((optionsView.GetType().InvokeMember("ShowHorzLines", System.Reflection.BindingFlags.GetProperty, null, optionsView, null).Equals(true)) ? 1 : 0);
                int addition = DPIUtils.DPI == 120.0f ? 0 : 0;
                int top = (int)treeList.GetType().InvokeMember("Top", System.Reflection.BindingFlags.GetProperty, null, treeList, null);
                int available = p.Height - top - bottomOffset;
                int rowHeight = DPIUtils.GetSizeFromDpiInt((int)treeList.GetType().InvokeMember("RowHeight", System.Reflection.BindingFlags.GetProperty, null, treeList, null)) - addition + border;
                int visibleNodesCount = (int)treeList.GetType().InvokeMember("VisibleNodesCount", System.Reflection.BindingFlags.GetProperty, null, treeList, null);

                object viewInfo = treeList.GetType().InvokeMember("ViewInfo", System.Reflection.BindingFlags.GetProperty, null, treeList, null);
                int columnPanelHeight = (int)viewInfo.GetType().InvokeMember("ColumnPanelHeight", System.Reflection.BindingFlags.GetProperty, null, viewInfo, null);

                // Example, assuming scaling leaves the values unchanged: parent 400, top 50 and
                // offset 64 give 286 available. A header of 20, rows of 18 + 1 = 19, border 2 and
                // 20 nodes need 402.
                int needed = columnPanelHeight - addition + rowHeight * visibleNodesCount + borderStyle;
                if (needed > available)
                {
                    // When too tall, only whole rows that fit are kept: (286 - 20 - 2) / 19 = 13
                    // rows, for a height of 20 + 247 + 2 = 269. When all rows fit, the needed
                    // height is used even if it is less than the space available.
                    int one = (available - columnPanelHeight - addition - borderStyle) / rowHeight;
                    needed = columnPanelHeight - addition + rowHeight * one + borderStyle;
                }
                treeList.GetType().InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, treeList, new object[] { needed });
            }
        }
    }
}
