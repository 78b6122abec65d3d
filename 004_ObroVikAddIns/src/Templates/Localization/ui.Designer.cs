namespace ObroVik.AddIns.Templates.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ui {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ui() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AddIns.Templates.Localization.ui", typeof(ui).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AutoUpdateMessageButtonDownload {
            get {
                return ResourceManager.GetString("AutoUpdateMessageButtonDownload", resourceCulture);
            }
        }
        
        public static string AutoUpdateMessageButtonRemindMeLater {
            get {
                return ResourceManager.GetString("AutoUpdateMessageButtonRemindMeLater", resourceCulture);
            }
        }
        
        public static string AutoUpdateMessageButtonSkipThisVersion {
            get {
                return ResourceManager.GetString("AutoUpdateMessageButtonSkipThisVersion", resourceCulture);
            }
        }
        
        public static string AutoUpdateMessageButtonUpdate {
            get {
                return ResourceManager.GetString("AutoUpdateMessageButtonUpdate", resourceCulture);
            }
        }
        
        public static string BackupCheckBoxTooltip {
            get {
                return ResourceManager.GetString("BackupCheckBoxTooltip", resourceCulture);
            }
        }
        
        public static string barBtnAbout {
            get {
                return ResourceManager.GetString("barBtnAbout", resourceCulture);
            }
        }
        
        public static string barBtnAboutHint {
            get {
                return ResourceManager.GetString("barBtnAboutHint", resourceCulture);
            }
        }
        
        public static string barBtnHelp {
            get {
                return ResourceManager.GetString("barBtnHelp", resourceCulture);
            }
        }
        
        public static string barBtnHelpHint {
            get {
                return ResourceManager.GetString("barBtnHelpHint", resourceCulture);
            }
        }
        
        public static string barBtnHome {
            get {
                return ResourceManager.GetString("barBtnHome", resourceCulture);
            }
        }
        
        public static string barBtnHomeHint {
            get {
                return ResourceManager.GetString("barBtnHomeHint", resourceCulture);
            }
        }
        
        public static string barBtnLogo {
            get {
                return ResourceManager.GetString("barBtnLogo", resourceCulture);
            }
        }
        
        public static string barBtnOptions {
            get {
                return ResourceManager.GetString("barBtnOptions", resourceCulture);
            }
        }
        
        public static string barBtnOptionsHint {
            get {
                return ResourceManager.GetString("barBtnOptionsHint", resourceCulture);
            }
        }
        
        public static string barBtnReg {
            get {
                return ResourceManager.GetString("barBtnReg", resourceCulture);
            }
        }
        
        public static string barBtnRegHint {
            get {
                return ResourceManager.GetString("barBtnRegHint", resourceCulture);
            }
        }
        
        public static string barBtnShowNotice {
            get {
                return ResourceManager.GetString("barBtnShowNotice", resourceCulture);
            }
        }
        
        public static string barBtnShowNoticeHint {
            get {
                return ResourceManager.GetString("barBtnShowNoticeHint", resourceCulture);
            }
        }
        
        public static string barBtnSupport {
            get {
                return ResourceManager.GetString("barBtnSupport", resourceCulture);
            }
        }
        
        public static string barBtnSupportHint {
            get {
                return ResourceManager.GetString("barBtnSupportHint", resourceCulture);
            }
        }
        
        public static string barName {
            get {
                return ResourceManager.GetString("barName", resourceCulture);
            }
        }
        
        public static string btnBuyNow {
            get {
                return ResourceManager.GetString("btnBuyNow", resourceCulture);
            }
        }
        
        public static string btnEnterKey {
            get {
                return ResourceManager.GetString("btnEnterKey", resourceCulture);
            }
        }
        
        public static string btnUninstall {
            get {
                return ResourceManager.GetString("btnUninstall", resourceCulture);
            }
        }
        
        public static string btnUseTrial {
            get {
                return ResourceManager.GetString("btnUseTrial", resourceCulture);
            }
        }
        
        public static string buttonCancel {
            get {
                return ResourceManager.GetString("buttonCancel", resourceCulture);
            }
        }
        
        public static string buttonClose {
            get {
                return ResourceManager.GetString("buttonClose", resourceCulture);
            }
        }
        
        public static string buttonCloseFormat {
            get {
                return ResourceManager.GetString("buttonCloseFormat", resourceCulture);
            }
        }
        
        public static string buttonNo {
            get {
                return ResourceManager.GetString("buttonNo", resourceCulture);
            }
        }
        
        public static string buttonOK {
            get {
                return ResourceManager.GetString("buttonOK", resourceCulture);
            }
        }
        
        public static string buttonSelectRangeTooltip {
            get {
                return ResourceManager.GetString("buttonSelectRangeTooltip", resourceCulture);
            }
        }
        
        public static string buttonYes {
            get {
                return ResourceManager.GetString("buttonYes", resourceCulture);
            }
        }
        
        public static string CheckBoxBackup {
            get {
                return ResourceManager.GetString("CheckBoxBackup", resourceCulture);
            }
        }
        
        public static string CopyrightMessage {
            get {
                return ResourceManager.GetString("CopyrightMessage", resourceCulture);
            }
        }
        
        public static string DoNotShowThisMessageAgain {
            get {
                return ResourceManager.GetString("DoNotShowThisMessageAgain", resourceCulture);
            }
        }
        
        public static string FreeMessage {
            get {
                return ResourceManager.GetString("FreeMessage", resourceCulture);
            }
        }
        
        public static string FreeMessage2 {
            get {
                return ResourceManager.GetString("FreeMessage2", resourceCulture);
            }
        }
        
        public static string lblHeader {
            get {
                return ResourceManager.GetString("lblHeader", resourceCulture);
            }
        }
        
        public static string linkCopyright {
            get {
                return ResourceManager.GetString("linkCopyright", resourceCulture);
            }
        }
        
        public static string PrefixAboutCaption {
            get {
                return ResourceManager.GetString("PrefixAboutCaption", resourceCulture);
            }
        }
        
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        public static string SelectRangePlaceholder {
            get {
                return ResourceManager.GetString("SelectRangePlaceholder", resourceCulture);
            }
        }
        
        public static string ThreadErrorMessage {
            get {
                return ResourceManager.GetString("ThreadErrorMessage", resourceCulture);
            }
        }
        
        public static string trialDescriptionFormat1 {
            get {
                return ResourceManager.GetString("trialDescriptionFormat1", resourceCulture);
            }
        }
        
        public static string trialDescriptionFormat2 {
            get {
                return ResourceManager.GetString("trialDescriptionFormat2", resourceCulture);
            }
        }
        
        public static string trialExpired {
            get {
                return ResourceManager.GetString("trialExpired", resourceCulture);
            }
        }
        
        public static string trialExpiredDescription {
            get {
                return ResourceManager.GetString("trialExpiredDescription", resourceCulture);
            }
        }
        
        public static string TrialExpiredMessage {
            get {
                return ResourceManager.GetString("TrialExpiredMessage", resourceCulture);
            }
        }
        
        public static string trialFormTitleFormat {
            get {
                return ResourceManager.GetString("trialFormTitleFormat", resourceCulture);
            }
        }
        
        public static string TrialVersionMessage {
            get {
                return ResourceManager.GetString("TrialVersionMessage", resourceCulture);
            }
        }
        
        public static string UnregistredUserName {
            get {
                return ResourceManager.GetString("UnregistredUserName", resourceCulture);
            }
        }
    }
}
