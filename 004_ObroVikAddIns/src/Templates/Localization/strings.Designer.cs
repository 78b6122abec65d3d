namespace ObroVik.AddIns.Templates.Localization {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AddIns.Templates.Localization.strings", typeof(strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ixnenex.
        /// </summary>
        public static string LoggerFolderName {
            get {
                return ResourceManager.GetString("LoggerFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http://www.vendor.example/.
        /// </summary>
        public static string ProductLogoLink {
            get {
                return ResourceManager.GetString("ProductLogoLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to mailto:{0}?subject={1}&amp;body={2}.
        /// </summary>
        public static string SupportEmailRequestURIFormat {
            get {
                return ResourceManager.GetString("SupportEmailRequestURIFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to support@vendor.example.
        /// </summary>
        public static string SupportMailAddress {
            get {
                return ResourceManager.GetString("SupportMailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hello,  I have a problem with ...  Product: {0} OS: {1} Host....
        /// </summary>
        public static string SupportMailFormat {
            get {
                return ResourceManager.GetString("SupportMailFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hello,  I cannot activate {0} with my license key.  OS: {1} ....
        /// </summary>
        public static string SupportMailFormatForActivationWizard {
            get {
                return ResourceManager.GetString("SupportMailFormatForActivationWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to https://example.invalid/support.
        /// </summary>
        public static string SupportPageUrl {
            get {
                return ResourceManager.GetString("SupportPageUrl", resourceCulture);
            }
        }
    }
}
