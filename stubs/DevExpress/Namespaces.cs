// Stand-in for DevExpress: namespaces the add-in names in `using` lines but takes nothing from.
// Each needs a type to exist; these placeholders are all it holds.
namespace DevExpress.Utils.Drawing { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraTab { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraWaitForm { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraTreeList { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraEditors.Popup { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraEditors.ViewInfo { internal class NamespacePlaceholder { } }
namespace DevExpress.XtraEditors.PopupControl { internal class NamespacePlaceholder { } }
