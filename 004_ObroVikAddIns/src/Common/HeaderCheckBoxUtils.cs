using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
  /// <summary >
  /// Contains helper methods and properties for the <see cref="T:ObroVik.XL.ADXSplitPanel" /> component header.
  /// </summary >
  [ComVisible(false)]
  public class HeaderCheckBoxUtils
  {
    /// <summary >
    /// Check behaviour types.
    /// </summary >
    /// <seealso cref="P:ObroVik.XL.ADXSplitPanel.CheckBoxBehaviour" />
    public enum CheckBehaviour
    {
      /// <summary>
      /// The check box is checked if all the nodes are checked, else the check box is unchecked.
      /// </summary>
      AllNodesCheckedViaColumn,
      /// <summary>
      /// The check box is checked if one node is at least checked,
      /// else the check box is unchecked.
      /// </summary>
      OneNodeCheckedViaColumn,
      /// <summary>
      /// The check box is checked if all the child nodes are checked,
      /// else the check box is unchecked.
      /// </summary>
      AllChildNodesChecked,
      /// <summary>
      /// The check box is checked if all the child nodes are checked via column checkbox,
      /// else the check box is unchecked.
      /// </summary>
      AllChildNodesCheckedViaColumn,
      /// <summary>
      /// Not available
      /// </summary>
      PartialSelection
    }

    /// <summary >
    /// Returns true if all the nodes are checked.
    /// </summary >
    /// <param name="nodes">
    /// A collection of the ADXExcelTreeViewNode objects.
    /// </param>
    /// <param name="columnWithCheckbox">
    /// An object of Column type.
    /// </param>
    public static bool IsAllChecked(object nodes, object columnWithCheckbox)
    {
      // A null collection counts as all checked, matching the empty-collection result at the end.
      if (nodes == null)
        return true;
      // Nodes are reached through reflection, so the collection must expose an int Count property
      // and an Item indexer taking an int; any other shape throws rather than returning false.
      int num = (int)nodes.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, nodes, (object[])null);
      for (int index = 0; index < num; ++index)
      {
        object obj = nodes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, nodes, new object[1] { (object) index });
        if (obj != null)
        {
          // Hidden nodes are ignored, so a collection whose unchecked nodes are all hidden still
          // counts as all checked.
          bool flag1 = (bool)obj.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder)null, obj, (object[])null);
          // GetValue must return a bool for the given column; a null or non-bool result makes the
          // cast throw.
          bool flag2 = (bool)obj.GetType().InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, (System.Reflection.Binder)null, obj, new object[1] { columnWithCheckbox });
          if (flag1 && !flag2)
            return false;
        }
      }
      return true;
    }

    /// <summary >
    /// Returns true if one node is at least checked.
    /// </summary >
    /// <param name="nodes">
    /// A collection of the ADXExcelTreeViewNode objects.
    /// </param>
    /// <param name="columnWithCheckbox">
    /// An object of Column type.
    /// </param>
    public static bool IsOneChecked(object nodes, object columnWithCheckbox)
    {
      // Unlike the all-checked test, null and empty collections both give false here, and hidden
      // nodes are not skipped.
      if (nodes == null)
        return false;
      int num = (int) nodes.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, (object[]) null);
      for (int i = 0; i < num; ++i)
      {
        object node = nodes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, new object[] { i }) ;
        if (node != null && (bool) node.GetType().InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, (System.Reflection.Binder) null, node, new object[] { columnWithCheckbox }))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true if all the child nodes are checked.
    /// </summary>
    /// <param name="nodes">
    /// A collection of the ADXExcelTreeViewNode objects.
    /// </param>
    public static bool IsAllChildNodesChecked(object nodes)
    {
      if (nodes == null)
        return true;
      int num = (int) nodes.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, (object[]) null);
      for (int i = 0; i < num; ++i)
      {
        object node = nodes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, new object[] { i });
        if (node != null)
        {
          // This test reads the node's own Checked property rather than a column value, and a
          // single unchecked node anywhere in the subtree fails the whole result.
          if (!(bool)node.GetType().InvokeMember("Checked", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, node, (object[]) null))
            return false;
          // Recurses into the node's Nodes collection; a null child collection counts as checked,
          // so leaves never fail the test.
          if (!IsAllChildNodesChecked( node.GetType().InvokeMember("Nodes", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, node, (object[]) null)))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns true if one child node is at least checked.
    /// </summary>
    /// <param name="nodes">
    /// A collection of the ADXExcelTreeViewNode objects.
    /// </param>
    public static bool IsOneChildNodesChecked(object nodes)
    {
      // Only the direct nodes are inspected; checked grandchildren do not count here.
      if (nodes == null)
        return false;
      int num = (int) nodes.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, (object[]) null);
      for (int i = 0; i < num; ++i)
      {
        object node = nodes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, new object[] { i });
        if (node != null && (bool) node.GetType().InvokeMember("Checked", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, node, (object[]) null))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true if all child nodes are checked via column checkbox.
    /// </summary>
    /// <param name="nodes">
    /// A collection of the ADXExcelTreeViewNode objects.
    /// </param>
    /// <param name="columnWithCheckbox">
    /// An object of Column type.
    /// </param>
    public static bool IsAllChildColumnsChecked(object nodes, object columnWithCheckbox)
    {
      if (nodes == null)
        return true;
      int num = (int) nodes.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, (object[]) null);
      for (int i = 0; i < num; ++i)
      {
        object node = nodes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, nodes, new object[]{i});
        if (node != null)
        {
          // Like IsAllChildNodesChecked: any node whose column value is false makes the method
          // return false, so true means every node in the subtree has the column set.
          bool flag = (bool) node.GetType().InvokeMember("GetValue", System.Reflection.BindingFlags.InvokeMethod, (System.Reflection.Binder) null, node, new object[] { columnWithCheckbox });
          if (!flag)
            return false;
          // The same column object is passed down so every level is tested against one column.
          if (!IsAllChildColumnsChecked(node.GetType().InvokeMember("Nodes", System.Reflection.BindingFlags.GetProperty, (System.Reflection.Binder) null, node, (object[]) null), columnWithCheckbox))
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Check Box size.
    /// </summary>
    public static int CheckBoxSize
    {
      get
      {
        // The thresholds are checked from highest DPI down, so each branch covers the range from
        // its value up to the next threshold; for example a DPI of 150 falls in the 144 branch and
        // gives 20.
        if (DPIUtils.DPI >= 192)
          return 26;
        else if (DPIUtils.DPI >= 168)
          return 20;
        else if (DPIUtils.DPI >= 144)
          return 20;
        else if (DPIUtils.DPI >= 120)
          return 17;
        else
          return 13;
      }
    }

    /// <summary>
    /// Merge tables offset
    /// </summary>
    public static int MergeTablesOffset
    {
      get
      {
        // Only the 120 to 143 DPI band gets a nonzero offset of 1; every other band returns 0.
        if (DPIUtils.DPI >= 192)
          return 0;
        else if (DPIUtils.DPI >= 168)
          return 0;
        else if (DPIUtils.DPI >= 144)
          return 0;
        else if (DPIUtils.DPI >= 120)
          return 1;
        else
          return 0;
      }
    }

    /// <summary>
    /// Left offset
    /// </summary>
    public static int LeftOffset
    {
      get
      {
        // The offset is not monotonic in DPI: for example 192 and above gives -1, 168 to 191 gives
        // 0, and 144 to 167 gives -1 again.
        if (DPIUtils.DPI >= 192)
          return -1;
        else if (DPIUtils.DPI >= 168)
          return 0;
        else if (DPIUtils.DPI >= 144)
          return -1;
        else if (DPIUtils.DPI >= 120)
          return 1;
        else
          return 0;
      }
    }

    /// <summary>
    /// Top offset
    /// </summary>
    public static int TopOffset
    {
      get
      {
        if (DPIUtils.DPI >= 192)
          return 1;
        else if (DPIUtils.DPI >= 168)
          return 1;
        else if (DPIUtils.DPI >= 144)
          return 1;
        else if (DPIUtils.DPI >= 120) // set zero custom setting DPI = 120%
          return 0;
        else
          return 0;
      }
    }

    /// <summary>
    /// Left indent for text
    /// </summary>
    public static int CombinedСheckBoxLeftIndent
    {
      get
      {
        // The smallest indent, 2, is at 144 to 167 DPI, and it rises again in both directions to 4
        // below 120 and at 192 and above.
        if (DPIUtils.DPI >= 192)
          return 4;
        else if (DPIUtils.DPI >= 168)
          return 3;
        else if (DPIUtils.DPI >= 144)
          return 2;
        else if (DPIUtils.DPI >= 120)
          return 3;
        else
          return 4;
      }
    }

    /// <summary>
    /// Combine checkbox left indent
    /// </summary>
    public static int CombinedСheckBoxLeftIndentText
    {
      get
      {
        // This matches CombinedСheckBoxLeftIndent except at 120 to 143 DPI, where it gives 2
        // instead of 3.
        if (DPIUtils.DPI >= 192)
          return 4;
        else if (DPIUtils.DPI >= 168)
          return 3;
        else if (DPIUtils.DPI >= 144)
          return 2;
        else if (DPIUtils.DPI >= 120)
          return 2;
        else
          return 4;
      }
    }
  }
}
