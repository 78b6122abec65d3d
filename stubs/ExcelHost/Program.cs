// The example host program, standing in for Excel with the add-in framework: it starts the Excel
// stand-in with a workbook, creates the add-in module by its ProgId as Excel would (from the
// assemblies beside this program) and shows the sheet and the add-in's ribbon in a window.
// usage: Excel.exe [--progid ProgId] [book.csv]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace ExcelHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string progId = "XLSplitNamesNET.AddinModule", csvPath = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--progid" && i + 1 < args.Length)
                    progId = args[++i];
                else
                    csvPath = Path.GetFullPath(args[i]);
            Application.EnableVisualStyles();
            Application.ThreadException += (s, e) => HostForm.ShowError(e.Exception);
            Application.Run(new HostForm(progId, csvPath));
        }

        /// <summary>
        /// Finds the add-in module class registered under the ProgId in the assemblies beside this
        /// program and creates it, as Excel creates a COM add-in; null when there is none.
        /// </summary>
        internal static ADXAddinModule CreateModule(string progId, out string note)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(folder, "*.dll").OrderBy(f => f))
            {
                Type type;
                try
                {
                    Type[] types;
                    try { types = Assembly.LoadFrom(file).GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    type = types.FirstOrDefault(t => typeof(ADXAddinModule).IsAssignableFrom(t) && !t.IsAbstract
                        && (Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute)) as ProgIdAttribute)?.Value == progId);
                }
                catch (Exception)
                {
                    continue; // not an assembly, or one that can't be read here
                }
                if (type == null)
                    continue;
                try
                {
                    ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(type);
                    note = "Add-in " + progId + " (" + Path.GetFileName(file) + ")";
                    return module;
                }
                catch (Exception e)
                {
                    HostForm.ShowError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    note = "The add-in " + progId + " could not be created";
                    return null;
                }
            }
            note = "No add-in with ProgId " + progId + " found in " + folder;
            return null;
        }
    }
}
