using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System;
namespace ObroVik.AddIns.AdxControls
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TableNode
    {
        private string nodeID;
        [Category("Custom")]
        public Table ParentTable;
        /// <summary>
        /// Gets node identifier string
        /// </summary>
        public string NodeID
        {
            get { return nodeID; }
        }

        /// <summary>
        /// Gets or sets the information about the node
        /// </summary>
        [Category("Custom")]
        public object Tag
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets parent node.
        /// </summary>
        [Category("Custom")]
        public TableNode ParentNode;

        /// <summary>
        /// Gets or sets the node values for table columns
        /// </summary>
        private Dictionary<string, object> values;

        /// <summary>
        /// Content of node tooltips
        /// </summary>
        private Dictionary<string, string> tooltips;

        /// <summary>
        /// Internal value of Checked property
        /// </summary>
        private bool _checked;

        /// <summary>
        /// Internal value of CheckState property
        /// </summary>
        private CheckState _checkState;

        /// <summary>
        /// Gets or sets boolean value that indicates, that AutoCheckChildNodes allowed during proccess
        /// </summary>
        private bool raiseAutoCheckChildNodes = true;

        /// <summary>
        /// Gets or sets boolean value that indicates, that Checked events allowed during proccess
        /// </summary>
        private bool raiseCheckedEvents = true;

        /// <summary>
        /// Gets or sets the node expandet flag
        /// </summary>
        private bool expanded = true;

        /// <summary>
        /// Gets or sets node expanded
        /// </summary>
        [Category("Custom")]
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                // Setting the same value does nothing. Any real change reloads the whole table
                // before the event is raised.
                if (expanded == value) { return; }
                expanded = value;
                if (ParentTable != null)
                {
                    ParentTable.ReloadNodes();
                    ParentTable.OnNodeExpandedChanged(new TableExpandedChangedEventArgs(this, expanded));
                }
            }
        }

        /// <summary>
        /// Node level
        /// </summary>
        [Category("Custom")]
        public int Level
        {
            get
            {
                // Level is computed on every read by walking up the parents, so it costs time
                // proportional to the depth. The root is 0.
                if (ParentNode != null) { return ParentNode.Level + 1; }
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the node values for table columns
        /// </summary>
        /// <param name="fieldName">name of table column, associated to node value</param>
        /// <returns></returns>
        [Category("Custom")]
        public object this[object fieldName]
        {
            get
            {
                if (values == null) { return null; }
                string fieldNameValue = getFieldName(fieldName);
                if (string.IsNullOrEmpty(fieldNameValue)) { return null; }
                if (values.ContainsKey(fieldNameValue)) { return values[fieldNameValue]; }
                return null;
            }
            set
            {
                string fieldNameValue = getFieldName(fieldName);
                if (string.IsNullOrEmpty(fieldNameValue)) { return; }
                // The dictionary is created before the event, so a cancelled write still leaves an
                // empty store allocated.
                if (values == null) { values = new Dictionary<string, object>(); }
                var newValue = value;
                object oldValue = null;
                if (values.ContainsKey(fieldNameValue))
                {
                    oldValue = values[fieldNameValue];
                }
                TableColumn col = getColumn(fieldName);
                if (ParentTable != null)
                {
                    // The changing event can cancel the write or replace the stored value. The
                    // changed event then reports the value that was actually stored, which may
                    // differ from what was assigned.
                    var args = new TableValueChangingEventArgs(this, col, fieldNameValue, oldValue, value);
                    ParentTable.OnNodeValueChanging(args);
                    if (args.Cancel) { return; }
                    newValue = args.NewValue;
                }

                if (values.ContainsKey(fieldNameValue))
                {
                    values[fieldNameValue] = newValue;
                }
                else
                {
                    values.Add(fieldNameValue, newValue);
                }
                if (ParentTable != null)
                {
                    ParentTable.ReloadNode(this);
                    ParentTable.OnNodeValueChanged(new TableValueChangedEventArgs(this, col, fieldNameValue, oldValue, newValue));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Node is checked.
        /// </summary>
        [Category("Custom")]
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) { return; }
                // A node that is not in a table only stores the value. The changing event, the
                // propagation to children and the parent state update all need ParentTable.
                if (ParentTable != null)
                {
                    TableCheckedChangingEventArgs ar = new TableCheckedChangingEventArgs(this, null, _checked, value);
                    ar.Cancel = false;
                    if (ParentTable != null && raiseCheckedEvents)
                        ParentTable.OnNodeCheckedChanging(ar);
                    if (ar.Cancel) { return; }
                    // A handler of the changing event may replace the requested value. The
                    // replacement is used from here on, including for the propagation to children.
                    if (value != ar.NewValue) { value = ar.NewValue; }
                    _checked = value;
                    updateCheckStateProperty();
                    if (ParentTable.AutoCheckChildNodes && raiseAutoCheckChildNodes)
                    {
                        // The flag is cleared while the children are checked or unchecked so that
                        // the same cascade does not start again from this node during the loop.
                        // Each child still pushes the change down to its own subtree through
                        // CheckAll or UncheckAll.
                        raiseAutoCheckChildNodes = false;
                        if (HasChilds)
                        {
                            int nodesCount = Nodes.Count;
                            if (nodesCount > 0)
                            {
                                for (int i = 0; i < nodesCount; i++)
                                {

                                    if (value)
                                        Nodes[i].CheckAll();
                                    else
                                        Nodes[i].UncheckAll();
                                }
                            }
                        }
                        raiseAutoCheckChildNodes = true;
                    }
                    if (ParentTable != null)
                    {
                        ParentTable.ReloadNode(this);
                        if (raiseCheckedEvents)
                            ParentTable.OnNodeCheckedChanged(new TableCheckedChangedEventArgs(this, null, _checked));
                        ParentTable.UpdateHaderCheckBoxState();
                        // Propagation runs upward as well: after this node changes, its parent
                        // recomputes Checked, Unchecked or Indeterminate from its visible
                        // children.
                        if (ParentTable.AutoCheckChildNodes && ParentNode != null)
                        {
                            ParentNode.UpdateCheckState();
                        }
                    }
                }
                else
                {
                    _checked = value;
                    updateCheckStateProperty();
                }
            }
        }

        /// <summary>
        /// Gets or sets the CheckState value
        /// </summary>
        [Category("Custom")]
        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                if (_checkState == value) { return; }
                CheckState oldValue = _checkState;
                _checkState = value;
                // Checked is kept consistent with CheckState: Unchecked forces Checked false,
                // while both Checked and Indeterminate force Checked true.
                if (Checked && _checkState == CheckState.Unchecked) { Checked = false; }
                else if (!Checked && _checkState != CheckState.Unchecked) { Checked = true; }
                if (ParentTable != null)
                {
                    // Only a switch between Checked and Indeterminate is handled here, because
                    // Checked stays true and the Checked setter never runs for it. Moves to or
                    // from Unchecked go through the Checked setter instead, which does its own
                    // reload and parent update.
                    if ((_checkState == CheckState.Indeterminate && oldValue == CheckState.Checked) || (_checkState == CheckState.Checked && oldValue == CheckState.Indeterminate))
                    {
                        ParentTable.ReloadNode(this);
                        ParentTable.UpdateHaderCheckBoxState();
                        if (ParentTable.AutoCheckChildNodes && ParentNode != null)
                        {
                            ParentNode.UpdateCheckState();
                        }
                    }
                }
            }
        }

        private void updateCheckStateProperty()
        {
            // Setting Checked to true only changes CheckState when it was Unchecked, so an
            // Indeterminate state is kept. Setting it to false always clears CheckState to
            // Unchecked.
            if (_checked && CheckState == CheckState.Unchecked) { CheckState = CheckState.Checked; }
            else if (!_checked && CheckState != CheckState.Unchecked) { CheckState = CheckState.Unchecked; }
        }

        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CheckedNodesCount
        {
            get
            {
                // The count includes this node and every descendant, whether hidden or collapsed.
                int result = Checked ? 1 : 0;
                if (!HasChilds) { return result; }
                foreach (TableNode childNode in Nodes)
                {
                    result += childNode.CheckedNodesCount;
                }
                return result;
            }
        }

        /// <summary>
        ///Gets or sets the nodes associated to node. Returns collection of TableNode class
        /// </summary>
        [Category("Custom")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNodesList Nodes
        {
            get
            {
                if (nodes == null)
                {
                    // The list is created lazily and tied to the table known at that moment. Later
                    // changes to the list re-parent the children and reload the table.
                    nodes = new TableNodesList(ParentTable);
                    nodes.ListChanged += onNodesChanged;
                }
                return nodes;
            }
            set
            {
                // The replacement list is subscribed to the changed handler and its children
                // are re-parented here.
                if (nodes != null) { nodes.ListChanged -= onNodesChanged; }
                nodes = value;
                if (nodes != null) { nodes.ListChanged += onNodesChanged; }
                setChildParents();
                if (ParentTable != null) { ParentTable.ReloadNodes(); }
            }
        }

        /// <summary>
        /// Gets or sets node focused state
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Focused
        {
            get
            {
                if (ParentTable == null) { return false; }
                return ParentTable.FocusedNode == this;
            }
            set
            {
                if (ParentTable == null) { return; }
                ParentTable.FocusedNode = this;
            }
        }

        /// <summary>
        /// Gets or sets the node selected state
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                if (ParentTable == null) { return false; }
                if (ParentTable.SelectedNodes == null) { return false; }
                if (ParentTable.SelectedNodes.Contains(this)) { return true; }
                return false;
            }
            set
            {
                if (ParentTable == null) { return; }
                if (!ParentTable.MultiSelect)
                {
                    ParentTable.FocusedNode = this;
                }
                else
                {
                    ParentTable.SelectNode(this);
                }
            }
        }

        /// <summary>
        /// Gets the root node
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode RootNode
        {
            get
            {
                if (ParentNode == null) { return this; }
                return ParentNode.RootNode;
            }
        }

        /// <summary>
        /// Gets the first child node
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode FirstNode
        {
            get
            {
                if (!HasChilds) { return null; }
                if (Nodes.Count == 0) { return null; }
                return Nodes[0];
            }
        }

        /// <summary>
        /// Gets the last child node
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode LastNode
        {
            get
            {
                if (!HasChilds) { return null; }
                if (Nodes == null) { return null; }
                if (Nodes.Count == 0) { return null; }
                return Nodes[Nodes.Count - 1];
            }
        }

        /// <summary>
        /// Gets the next node after current
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode NextNode
        {
            get
            {
                if (ParentNode != null)
                {
                    // The sibling position is found by searching the list with IndexOf, which
                    // depends on the overridden Equals. A node that is not in its parent's list
                    // gets index 0, so the first sibling is returned.
                    int nextIndex = ParentNode.Nodes.IndexOf(this) + 1;
                    if (ParentNode.Nodes.Count <= nextIndex) { return null; }
                    return ParentNode.Nodes[nextIndex];
                }
                else
                {
                    if (ParentTable != null)
                    {
                        int nextIndex = ParentTable.Nodes.IndexOf(this) + 1;
                        if (ParentTable.Nodes.Count <= nextIndex) { return null; }
                        return ParentTable.Nodes[nextIndex];
                    }
                    else { return null; }
                }
            }
        }

        /// <summary>
        /// Gets the priv node before current
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TableNode PrevNode
        {
            get
            {
                if (ParentNode != null)
                {
                    int nextIndex = ParentNode.Nodes.IndexOf(this) - 1;
                    if (nextIndex < 0) { return null; }
                    if (ParentNode.Nodes.Count < 0) { return null; }
                    return ParentNode.Nodes[nextIndex];
                }
                else
                {
                    if (ParentTable != null)
                    {
                        int nextIndex = ParentTable.Nodes.IndexOf(this) - 1;
                        if (nextIndex < 0) { return null; }
                        if (ParentTable.Nodes.Count < 0) { return null; }
                        return ParentTable.Nodes[nextIndex];
                    }
                    else { return null; }
                }
            }
        }

        /// <summary>
        /// Internal nodes storage
        /// </summary>
        private TableNodesList nodes;

        /// <summary>
        /// Gets or sets node image
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get { return GetImage(0); }
            set { SetImage(0, value); }
        }

        /// <summary>
        /// Internal cache storage of node image
        /// </summary>
        private Dictionary<string, Image> images;

        /// <summary>
        /// Gets boolean value that indicates owns node childs or not
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasChilds
        {
            get
            {
                if (nodes == null) { return false; }
                if (nodes.Count == 0) { return false; }
                return true;             
            }
        }

        /// <summary>
        /// Checks if node has no parent or its parent is expanded
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ParentExpanded
        {
            get
            {
                if (ParentNode == null) { return true; }
                if (ParentNode.Expanded) { return true; }
                return false;
            }
        }

        /// <summary>
        /// Checks if exists at least one node with childnodes to draw arrows column
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasArrowIndent
        {
            get
            {
                if (ParentNode == null && ParentTable != null)
                {
                    // For a top-level node the arrow indent depends on whether any top-level
                    // sibling has children, the same check that is done for siblings under a
                    // parent node.
                    foreach (TableNode vsibleChild in ParentTable.Nodes)
                    {
                        if (vsibleChild.HasChilds) { return true; }
                    }
                }
                else if (ParentNode != null)
                {
                    foreach (TableNode vsibleChild in ParentNode.Nodes)
                    {
                        if (vsibleChild.HasChilds) { return true; }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets visibility state for node
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// Gets visibility state for node
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) { return; }
                visible = value;
                if (ParentTable != null) { ParentTable.ReloadNodes(); }
            }
        }

        /// <summary>
        /// Gets position of node relative to sibling nodes
        /// </summary>
        [Category("Custom")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Index
        {
            get
            {
                if (ParentNode != null)
                {
                    return ParentNode.Nodes.IndexOf(this);
                }
                if (ParentTable == null) { return -1; }
                return ParentTable.Nodes.IndexOf(this);
            }
            set
            {
                // The node is removed before it is reinserted, so the target index refers to the
                // list without this node. Any index at or past the end appends it.
                if (value == Index) { return; }
                if (ParentNode != null)
                {
                    ParentNode.Nodes.Remove(this);
                    if (value >= ParentNode.Nodes.Count)
                    {
                        ParentNode.Nodes.Add(this);
                        return;
                    }
                    else
                    {
                        ParentNode.Nodes.Insert(value, this);
                        return;
                    }
                }
                else if (ParentTable != null)
                {
                    ParentTable.Nodes.Remove(this);
                    if (value >= ParentTable.Nodes.Count)
                    {
                        ParentTable.Nodes.Add(this);
                        return;
                    }
                    else
                    {
                        ParentTable.Nodes.Insert(value, this);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Called by nodes changed event handler
        /// </summary>
        private void onNodesChanged(object sender, EventArgs e)
        {
            setChildParents();
            if (ParentTable != null) { ParentTable.ReloadNodes(); }
        }

        /// <summary>
        /// Sets parent references of child nodes. Internal use only
        /// </summary>
        private void setChildParents()
        {
            if (!HasChilds) { return ; }
            foreach (TableNode child in Nodes)
            {
                child.SetParents(ParentTable, this);                
            }
        }
        /// <summary>
        /// Initializes new instance of TableNode class
        /// </summary>
        public TableNode()
        {
            nodeID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Gets a count of all child nodes and current node
        /// </summary>
        /// <returns>Count of all child nodes</returns>
        public int GetNodesCount()
        {
            int result = 1;
            if (!HasChilds) { return result; }
            foreach (TableNode item in Nodes)
            {
                result += item.GetNodesCount();
            }
            return result;
        }

        /// <summary>
        /// Gets a count of all visible child nodes
        /// </summary>
        /// <returns>Count of all visible child nodes</returns>
        public int GetVisibleNodesCount()
        {
            // A hidden node hides its whole subtree. A collapsed node counts only itself.
            if (!Visible) { return 0; }
            int result = 1;
            if (!HasChilds) { return result; }
            if (!Expanded) { return result; }
            foreach (TableNode item in Nodes)
            {
                result += item.GetVisibleNodesCount();
            }
            return result;
        }

        /// <summary>
        /// Gets node in table depending on its index.
        /// </summary>
        /// <param name="index">Visible index of node</param>
        /// <returns>Required Node</returns>
        public TableNode GetNodeAtIndex(int index)
        {
            // The index is relative to this node, which is row 0. Example: with children A (3
            // visible rows) and B, index 1 is A, index 2 falls inside A's subtree at A's own index
            // 1, and index 4 is B.
            if (index == 0) { return this; }
            if (!HasChilds) { return null; }
            int nextIndex = 1;
            foreach (TableNode childNode in Nodes)
            {
                if (childNode.Visible)
                {
                    if (nextIndex == index) { return childNode; }
                    int count = childNode.GetVisibleNodesCount();
                    // This does not check whether this node is expanded, so rows under a collapsed
                    // node can still be resolved.
                    if (count + nextIndex > index)
                    {
                        return childNode.GetNodeAtIndex(index - nextIndex);
                    }
                    nextIndex += count;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets node relative row index
        /// </summary>
        /// <param name="forNode">Node to get relative index</param>
        /// <returns>Row index or -1 if node is not child of this node</returns>
        public int GetRowIndex(TableNode forNode)
        {
            if (forNode == null) { return -1; }
            int index = 0;
            if (forNode == this) { return index; }
            if (!HasChilds) { return -1; }
            foreach (TableNode childNode in Nodes)
            {
                int childIndex = childNode.GetRowIndex(forNode);
                if (childIndex != -1) { return index + childIndex + 1; }
                // Each sibling subtree adds its visible row count, so a row number is found even
                // for a node hidden in a collapsed branch. In that case it matches no displayed
                // row.
                index += childNode.GetVisibleNodesCount();
            }
            return -1;
        }

        /// <summary>
        /// Owner of the internal nodes collection. Internal use only
        /// </summary>
        /// <param name="parentTable">Parent table</param>
        /// <param name="parentNode">Parent node</param>
        public void SetParents(Table parentTable, TableNode parentNode)
        {
            ParentTable = parentTable;
            ParentNode = parentNode;
            setChildParents();
        }

        /// <summary>
        /// Checks is any childe node checked or current nodes Checked value is true
        /// </summary>
        /// <returns>If any node is checked return true, otherwise false</returns>
        public bool IsAnyChecked()
        {
            if (Checked) { return true; }
            if (!HasChilds) { return false; }
            foreach (TableNode childNode in Nodes)
            {
                if (childNode.IsAnyChecked()) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Checks current node and all child nodes
        /// </summary>
        public void CheckAll()
        {
            Checked = true;
            if (!HasChilds) { return; }
            int nodesCount = Nodes.Count;
            if (nodesCount == 0) { return; }
            for (int i = 0; i < nodesCount; i++)
            {
                Nodes[i].CheckAll();
            }
        }

        /// <summary>
        /// Unchecks current node and all child nodes
        /// </summary>
        public void UncheckAll()
        {
            Checked = false;
            if (!HasChilds) { return; }
            int nodesCount = Nodes.Count;
            if (nodesCount == 0) { return; }
            for (int i = 0; i < nodesCount; i++)
            {
                Nodes[i].UncheckAll();
            }
        }

        /// <summary>
        /// Expand node and all child nodes
        /// </summary>
        public void ExpandAll()
        {
            Expanded = true;
            if (!HasChilds) { return; }
            foreach (TableNode childNode in Nodes)
            {
                childNode.ExpandAll();
            }
        }

        /// <summary>
        /// Collapses node and all child nodes
        /// </summary>
        public void CollapseAll()
        {
            Expanded = false;
            if (!HasChilds) { return; }
            foreach (TableNode childNode in Nodes)
            {
                childNode.CollapseAll();
            }
        }

        /// <summary>
        /// Internal use only
        /// </summary>
        public void UpdateCheckState()
        {
            if (!HasChilds) { return ; }
            // Both flags start true: with no visible children the node is treated as fully
            // checked. Hidden children are skipped, so a node whose visible children are all
            // checked becomes Checked even if a hidden child is not.
            bool isUnchecked = true, isChecked = true;
            foreach (TableNode childNode in Nodes)
            {
                if (childNode.Visible)
                {
                    if (!childNode.Checked)
                    {
                        isChecked = false;
                    }
                    else if (childNode.Checked)
                    {
                        isUnchecked = false;
                    }
                }
                // Once both a checked and an unchecked visible child are seen the result can only
                // be Indeterminate, so the scan stops early.
                if (!isChecked && !isUnchecked)
                {
                    break;
                }
            }
            // Both flags are cleared while the derived state is written, so the resulting Checked
            // change neither pushes the state back down to the children nor raises checked events
            // for this node.
            raiseAutoCheckChildNodes = false;
            raiseCheckedEvents = false;
            if (isChecked)
            {
                CheckState = CheckState.Checked;
            }
            else if (isUnchecked)
            {
                CheckState = CheckState.Unchecked;
            }
            else
            {
                CheckState = CheckState.Indeterminate;
            }
            raiseAutoCheckChildNodes = true;
            raiseCheckedEvents = true;
            return;
        }

        /// <summary>
        /// Gets value from node
        /// </summary>
        /// <param name="fieldName">field name, associated to column to get value from</param>
        /// <returns>node value</returns>
        public object GetValue(object fieldName)
        {
            return this[fieldName];
        }

        /// <summary>
        /// Sets value for node
        /// </summary>
        /// <param name="fieldName">field name, associated to column to set value to</param>
        /// <param name="value">value to set</param>
        public void SetValue(object fieldName, object value)
        {
            this[fieldName] = value;
        }

        /// <summary>
        /// Gets image for node
        /// </summary>
        /// <param name="fieldName">name of table column, associated to node value</param>
        /// <returns>Node image</returns>
        public Image GetImage(object fieldName)
        {
            // A column's own image overrides any image stored for the node. The Image property
            // passes the int 0, so it resolves the key through the column at index 0.
            if (fieldName is TableColumn &&(fieldName as TableColumn).Image != null)
                return (fieldName as TableColumn).Image;

            if (images == null) { return null; }
            string fieldNameValue = getFieldName(fieldName);
            if (string.IsNullOrEmpty(fieldNameValue)) { return null; }
            if (images.ContainsKey(fieldNameValue)) { return images[fieldNameValue]; }
            return null;
        }

        /// <summary>
        /// Sets image for node cell
        /// </summary>
        /// <param name="fieldName">name of table column, associated to node value</param>
        /// <param name="image">node picture</param>
        public void SetImage(object fieldName, Image image)
        {
            string fieldNameValue = getFieldName(fieldName);
            if (string.IsNullOrEmpty(fieldNameValue)) { return; }
            if (images == null) { images = new Dictionary<string, Image>(); }
            if (images.ContainsKey(fieldNameValue))
            {
                images[fieldNameValue] = image;
            }
            else
            {
                images.Add(fieldNameValue, image);
            }
            if (ParentTable != null) { ParentTable.ReloadNode(this); }
        }

        /// <summary>
        /// Gets cells tooltop associated to column fieldname
        /// </summary>
        /// <param name="fieldName">name of table column, associated to node value</param>
        /// <returns>Tooltip text</returns>
        public string GetTooltip(object fieldName)
        {
            if (tooltips == null) { return null; }
            string fieldNameValue = getFieldName(fieldName);
            if (string.IsNullOrEmpty(fieldNameValue)) { return null; }
            if (tooltips.ContainsKey(fieldNameValue)) { return tooltips[fieldNameValue]; }
            return null;
        }

        /// <summary>
        /// Sets tooltip for node cell
        /// </summary>
        /// <param name="fieldName">name of table column, associated to node value</param>
        /// <param name="text">text of tooltip</param>
        public void SetTooltip(object fieldName, string text)
        {
            string fieldNameValue = getFieldName(fieldName);
            if (string.IsNullOrEmpty(fieldNameValue)) { return; }
            if (tooltips == null)
            {
                tooltips = new Dictionary<string, string>();
            }
            if (tooltips.ContainsKey(fieldNameValue))
            {
                tooltips[fieldNameValue] = text;
            }
            else
            {
                tooltips.Add(fieldNameValue, text);
            }
            if (ParentTable != null)
            {
                // Setting any tooltip turns on the table's tooltip display, but clearing tooltips
                // never turns it off again.
                if (!ParentTable.ShowTooltips) { ParentTable.ShowTooltips = true; }
            }
        }

        /// <summary>
        /// Gets text for cell
        /// </summary>
        /// <param name="column">column</param>
        /// <returns>Text of the cell</returns>
        public string GetText(TableColumn column)
        {
            if (column == null) { return null; }
            object value = this[column];
            // An empty string value is shown the same way as null: the column's NullValue text is
            // used if there is one, and otherwise the result is null.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                if (column.NullValue != null)
                    return column.NullValue.ToString();
                else
                    return null;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Gets a boolean value that indicates whether the specifed node is a child of the current node
        /// </summary>
        /// <param name="node">refferense to check</param>
        /// <returns>true if the specifed node is a child of the current node, false otherwise.</returns>
        public bool HasParent(TableNode node)
        {
            // This walks all ancestors, so it is true for any ancestor and not only the direct
            // parent.
            if (node == null) { return false; }
            if (ParentNode != null)
            {
                if (ParentNode == node) { return true; }
                return ParentNode.HasParent(node);
            }
            return false;
        }

        public TableNode FindNode(object filedName, object value)
        {
            if (filedName == null) { return null; }
            // The first match in depth-first order is returned, checking the parent before its
            // children. A null value can never match.
            object curVal = this[filedName];
            if (curVal != null && curVal.Equals(value)) { return this; }
            if (!HasChilds) { return null; }
            foreach (TableNode item in Nodes)
            {
                TableNode chkNode = item.FindNode(filedName, value);
                if (chkNode != null) { return chkNode; }
            }
            return null;
        }

        public TableNode FindNode(object filedName, object value, int deepLevel)
        {
            if (filedName == null) { return null; }
            object curVal = this[filedName];
            if (curVal != null && curVal.Equals(value)) { return this; }
            if (!HasChilds) { return null; }
            // Depth is measured from the root by Level, not from the node where the search starts.
            // Nodes at deepLevel are still tested, but their children are not.
            if (Level >= deepLevel) { return null; }
            foreach (TableNode item in Nodes)
            {
                TableNode chkNode = item.FindNode(filedName, value, deepLevel);
                if (chkNode != null) { return chkNode; }
            }
            return null;
        }

        /// <summary>
        /// Gets the column field name for specified object
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private string getFieldName(object fieldName)
        {
            if (fieldName == null) { return null; }
            // An int is read as a column index, which needs a table to resolve. Without a table,
            // or when the column has no field name, the key is null, and reads and writes are then
            // ignored.
            if (fieldName is int)
            {
                if (ParentTable == null) { return null; }
                int nextIndex = Convert.ToInt32(fieldName);
                TableColumn col = ParentTable.GetColumnAtIndex(nextIndex);
                if (col == null) { return null; }
                if (string.IsNullOrEmpty(col.FieldName)) { return null; }
                return col.FieldName;
            }
            else if (fieldName is string)
            {
                // A string is used directly as the key even if no column has that field name.
                // Values stored this way can still be read back with the same string.
                return fieldName.ToString();
            }
            else if (fieldName is TableColumn)
            {
                return (fieldName as TableColumn).FieldName;
            }
            return null;
        }

        /// <summary>
        /// Gets the TableColumn instance for specified object
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private TableColumn getColumn(object fieldName)
        {
            if (fieldName == null) { return null; }
            if (fieldName is TableColumn)
            {
                return fieldName as TableColumn;
            }
            else if (fieldName is int)
            {
                if (ParentTable == null) { return null; }
                int nextIndex = Convert.ToInt32(fieldName);
                TableColumn col = ParentTable.GetColumnAtIndex(nextIndex);
                if (col == null) { return null; }
                return col;
            }
            else if (fieldName is string)
            {
                if (ParentTable == null) { return null; }
                return ParentTable.GetColumnByFieldName(fieldName.ToString());
            }
            return null;
        }

        #region Overrides
        /// <summary>
        /// Equality requires the same parent node, the same parent table and the same NodeID, so a
        /// node compared with itself after being moved to another parent still matches, but a
        /// different node with equal values never does.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TableNode)) { return false; }
            if ((obj as TableNode).ParentNode != ParentNode) { return false; }
            if ((obj as TableNode).ParentTable != ParentTable) { return false; }
            if ((obj as TableNode).nodeID != nodeID) { return false; }
            return true;
        }

        /// <summary>
        /// The hash comes from the object reference, not from NodeID or the parents, so two
        /// distinct instances that Equals calls equal will usually hash differently and behave as
        /// separate keys in hashed collections.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

    }

    /// <summary>
    /// Represents a collection of TableNode objects. .
    /// </summary>
    public class TableNodesList : ExtendedList<TableNode>
    {
        /// <summary>
        /// Gets or sets reference to table
        /// </summary>
        [Category("Custom")]
        public Table ParentTable { get; private set; }

        /// <summary>
        /// Initializes new instance of TableNodesList class with specified parent table.
        /// </summary>
        /// <param name="parentTable">Parent table</param>
        public TableNodesList(Table parentTable)
        {
            ParentTable = parentTable;
        }

        /// <summary>
        /// Adds a new TableNode to the collection.
        /// </summary>
        /// <param name="values">Collection of node values, objects in that collection must be sorted by table columns index.</param>
        /// <returns>Returns a TableNode instance representing the newly added node.</returns>
        public TableNode Add(params object[] values)
        {
            //Proccess case with TableNode instantiation
            if (values != null && values.Count() == 1 && values[0] is TableNode)
            {
                // An instance passed alone is added as it is, even when the list has no parent
                // table. Any other call needs a table with at least one column, or nothing is
                // added and the result is null.
                base.Add(values[0] as TableNode);
                return values[0] as TableNode;
            }

            if (ParentTable == null) { return null; }
            if (ParentTable.Columns == null) { return null; }
            int columnsCount = ParentTable.Columns.Count;
            if (columnsCount == 0) { return null; }
            TableNode result = new TableNode();
            result.ParentTable = ParentTable;
            if (values != null)
            {
                // Values are matched to columns by position. Values beyond the column count are
                // dropped, and a value whose column has no field name is ignored.
                for (int i = 0; i < values.Count(); i++)
                {
                    if (columnsCount > i)
                    {
                        result[i] = values[i];
                    }
                }
            }
            base.Add(result);
            return result;
        }

        /// <summary>
        /// Adds a new TableNode to the collection.
        /// </summary>
        /// <param name="nodeImage">Image associated to node image column</param>
        /// <param name="values">Collection of node values, objects in that collection must be sorted by table columns index.</param>
        /// <returns>Returns a TableNode instance representing the newly added node.</returns>
        public TableNode Add(Image nodeImage, params object[] values)
        {
            // This overload returns null when no node is created. The same applies to the
            // overloads below.
            TableNode result = Add(values);
            if (result == null) { return null; }
            result.Image = nodeImage;
            return result;
        }

        /// <summary>
        /// Adds a new TableNode to the collection.
        /// </summary>
        /// <param name="checkedValue">Boolean value that indicates Node check state.</param>
        /// <param name="values">Collection of node values, objects in that collection must be sorted by table columns index.</param>
        /// <returns>Returns a TableNode instance representing the newly added node.</returns>
        public TableNode Add(bool checkedValue, params object[] values)
        {
            TableNode result = Add(values);
            if (result == null) { return null; }
            result.Checked = checkedValue;
            return result;
        }

        /// <summary>
        /// Adds a new TableNode to the collection.
        /// </summary>
        /// <param name="checkedValue">Boolean value that indicates Node check state.</param>
        /// <param name="nodeImage">Image associated to node image column</param>
        /// <param name="values">Collection of node values, objects in that collection must be sorted by table columns index.</param>
        /// <returns>Returns a TableNode instance representing the newly added node.</returns>
        public TableNode Add(bool checkedValue, Image nodeImage, params object[] values)
        {
            TableNode result = Add(values);
            if (result == null) { return null; }
            result.Checked = checkedValue;
            result.Image = nodeImage;
            return result;
        }

        /// <summary>
        /// Sorts nodes by specified column and order, then sorts child nodes, if any is presents
        /// </summary>
        /// <param name="column">Column to egt cell values, associeted with node</param>
        /// <param name="order">Sirt order.</param>
        public void Sort(TableColumn column, SortOrder order)
        {
            Sort((node1, node2) =>
            {
                object value1 = node1[column];
                object value2 = node2[column];
                int result = 0;
                if (value1 == null && value2 == null)
                {
                    result = 0;
                }
                else if (value1 == null && value2 != null)
                {
                    // Null values sort before any non-null value in ascending order. The whole
                    // result is negated for descending order, so nulls then come last.
                    result = -1;
                }
                else if (value1 != null && value2 == null)
                {
                    result = 1;
                }
                else if (value1 is IComparable)
                {
                    // CompareTo gets the other value as it is, so two values of different types
                    // can throw. Values that are not comparable fall back to comparing their text.
                    result = (value1 as IComparable).CompareTo(value2);
                }
                else
                {
                    result = value1.ToString().CompareTo(value2.ToString());
                }
                if (order == SortOrder.Descending) { result = result * (-1); }
                return result;
            }
                );
            // Each level is sorted within its own list, so child nodes never move between parents.
            foreach (TableNode node in this)
            {
                if (node.HasChilds) { node.Nodes.Sort(column, order); }
            }
        }
    }

    /// <summary>
    /// Iterates over nodes
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TableNodesIterator
    {
        /// <summary>
        /// Subclasses can use the table reference. DoOperation starts the walk from the table's
        /// top-level nodes.
        /// </summary>
        protected Table table;

        internal TableNodesIterator(Table tableValue)
        {
            table = tableValue;
        }

        public virtual void DoLocalOperation(TableOperation operation, TableNodesList nodes)
        {
            if (operation == null) { return; }
            if (nodes == null) { return; }
            if (nodes.Count == 0) { return; }
            // FinalizeOperation runs once per top-level call even if Execute throws, but it does
            // not run when the call returns early because the list is empty.
            try
            {
                doLocalOperation(operation, nodes);
            }
            finally
            {
                if (operation != null) { operation.FinalizeOperation(); }
            }

        }

        public virtual void DoOperation(TableOperation operation)
        {
            if (operation == null) { return; }
            if (table.Nodes == null) { return; }
            if (table.Nodes.Count == 0) { return; }
            try
            {
                doLocalOperation(operation, table.Nodes);
            }
            finally
            {
                if (operation != null) { operation.FinalizeOperation(); }
            }
        }

        private void doLocalOperation(TableOperation operation, TableNodesList nodes)
        {
            if (operation == null) { return; }
            if (nodes == null) { return; }
            int nodesCount = nodes.Count;
            if (nodesCount == 0) { return; }
            for (int i = 0; i < nodesCount; i++)
            {
                TableNode cNode = nodes[i];
                // A false result stops the loop over the current sibling list only. The siblings
                // of outer levels are still visited.
                if (!operation.CanContinueIteration(cNode)) { break; }
                operation.Execute(cNode);
                if (operation.NeedsVisitChildren(cNode))
                {
                    if (cNode.HasChilds) { doLocalOperation(operation, cNode.Nodes); }
                }
            }
        }
    }

    /// <summary>
    /// Abstract class Operation, encapsulates manipulation with table nodes
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class TableOperation
    {
        public abstract void Execute(TableNode node);
        protected TableOperation()
        {
        }

        /// <summary>
        /// Checked before Execute for each node. Returning false skips that node and the rest of
        /// its sibling list.
        /// </summary>
        public virtual bool CanContinueIteration(TableNode node)
        {
            return true;
        }

        /// <summary>
        /// Called once after a walk, including when the walk ends with an exception.
        /// </summary>
        public virtual void FinalizeOperation()
        {
        }

        /// <summary>
        /// Checked after Execute, so returning false still executes the node itself but skips its
        /// whole subtree.
        /// </summary>
        public virtual bool NeedsVisitChildren(TableNode node)
        {
            return true;
        }
    }
}
