// Stand-in for Excel's interop API: the Microsoft.Office.Core members the code uses.
// The LanguageSettings interface itself is 004's own copy (004_ObroVikAddIns/src/Microsoft/Office/Core/LanguageSettings.cs);
// this file gives it its base and enum, and gives Application.LanguageSettings an object to return.
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Office.Core
{
    public interface _IMsoDispObj { }

    public enum MsoAppLanguageID { msoLanguageIDInstall = 1, msoLanguageIDUI = 2, msoLanguageIDHelp = 3 }

    /// <summary>The host's language settings: every language is the one of the machine's UI culture.</summary>
    public class HostLanguageSettings : _IMsoDispObj
    {
        internal HostLanguageSettings() { }
        public int get_LanguageID(MsoAppLanguageID Id) => CultureInfo.CurrentUICulture.LCID;
    }

    /// <summary>The host's command bars by name; each keeps only its visibility.</summary>
    public class CommandBars : _IMsoDispObj
    {
        private readonly Dictionary<string, CommandBar> bars = new Dictionary<string, CommandBar>();
        internal CommandBars() { }
        public CommandBar this[object Index]
        {
            get
            {
                string key = System.Convert.ToString(Index, CultureInfo.InvariantCulture);
                if (!bars.TryGetValue(key, out var bar)) bars[key] = bar = new CommandBar();
                return bar;
            }
        }
        /// <summary>Read by late binding; the stand-in has no built-in images.</summary>
        public object GetImageMSO(string IdMso, int Width, int Height) => null;
    }

    public class CommandBar : _IMsoDispObj
    {
        internal CommandBar() { }
        public bool Visible { get; set; }
    }
}
