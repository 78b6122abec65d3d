/*
 * Models one column of a Table control: its caption, width, editor kind, check state, sort order,
 * buttons and popup items. Most setters store the value and then, when the column is attached to a
 * ParentTable, ask the table to reload its columns so it rebuilds from the current settings.
 * AllowHighlightText only repaints the table, and SortOrder sorts and repaints the header instead.
 * Checked and CheckState keep each other in step, and checked changes go through the table's
 * changing and changed hooks, which can veto or replace the new value. Members computed by the
 * table return 0 while the column is detached.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel;
using ObroVik.AddIns.Styles;

using System.Drawing;
using System.Drawing.Design;

namespace ObroVik.AddIns.AdxControls {
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TableColumn : MarshalByRefObject, IDisposable, IComponent {

		/// <summary>
		/// Null while the column is detached; every member that calls into the table checks it
		/// first, so a detached column can be configured freely.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Table ParentTable;

		#region ColumnType

		private TableColumnType columnType;
		[Category("Custom")]
		public TableColumnType ColumnType {
			get {
				return this.columnType;
			}
			set {
				// Assigning the current type returns early, so the table is not rebuilt for no
				// change.
				if (this.columnType == value)
					return;
				this.columnType = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region NullValue

		/// <summary>
		/// Unlike ColumnType, this setter and the ones below it reload the table even when the new
		/// value equals the old one.
		/// </summary>
		private object nullValue = String.Empty;
		[Category("Custom")]
		public object NullValue {
			get {
				return this.nullValue;
			}
			set {
				this.nullValue = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region FieldName

		private string fieldName = String.Empty;
		[Category("Custom")]
		public string FieldName {
			get {
				return this.fieldName;
			}
			set {
				this.fieldName = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region MinimumWidth

		private int minimumWidth;
		[Category("Custom")]
		public int MinimumWidth {
			get {
				return this.minimumWidth;
			}
			set {
				// Values below 5 are raised to 5, so 0 or -3 are stored as 5.
				if (value < 5)
					value = 5;
				this.minimumWidth = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region ShowHeaderCheckBox

		private bool showHeaderCheckBox;
		[Category("Custom")]
		public bool ShowHeaderCheckBox {
			get {
				return this.showHeaderCheckBox;
			}
			set {
				this.showHeaderCheckBox = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region Checked

		private bool _checked;
		[Category("Custom")]
		public bool Checked {
			get {
				return this._checked;
			}
			set {
				if (this._checked == value)
					return;

				if (this.ParentTable != null) {

					// The args carry the old and the proposed value, so a handler in the table can
					// inspect both before deciding.
					TableCheckedChangingEventArgs arg = new TableCheckedChangingEventArgs(null, this, this._checked, value);
					// Cancel starts false, so the change is vetoed only if a handler sets it.
					arg.Cancel = false;
					this.ParentTable.OnColumnCheckedChanging(arg);
					if (arg.Cancel) {
						return;
					}
					// A handler may replace the value; for example, a proposed true changed to
					// false by the handler is stored as false. The changed event is still raised
					// afterwards even if the result equals the old value.
					if (arg.NewValue != value) {
						value = arg.NewValue;
					}

					// The order is store, sync CheckState, repaint the header, then notify.
					// Changed handlers therefore already see matching Checked and CheckState
					// values.
					this._checked = value;
					this.updateCheckStateProperty();
					this.ParentTable.InvalidateHeader();
					this.ParentTable.OnColumnCheckedChanged(new TableCheckedChangedEventArgs(null, this, this._checked));

				} else {
					// Detached columns skip the changing and changed hooks and the repaint.
					this._checked = value;
					this.updateCheckStateProperty();
				}
			}
		}
		#endregion

		#region CheckState

		private CheckState _checkState;
		[Category("Custom")]
		public CheckState CheckState {
			get {
				return this._checkState;
			}
			set {
				if (this._checkState == value)
					return;
				// The previous state is kept only to decide below whether the header needs a
				// repaint.
				CheckState old = this._checkState;
				this._checkState = value;
				// Unchecked forces Checked to false, while Checked or Indeterminate forces it to
				// true. The Checked setter then calls updateCheckStateProperty, which reads the
				// already updated field and finds nothing to change. For example, Indeterminate
				// set while unchecked gives Checked true and leaves CheckState at Indeterminate.
				if (this.Checked && this._checkState == CheckState.Unchecked) {
					this.Checked = false;
				} else if (this.Checked == false && this._checkState != CheckState.Unchecked) {
					this.Checked = true;
				}
				if (this.ParentTable != null) {
					// Only a switch between Checked and Indeterminate repaints here. Transitions
					// to or from Unchecked go through the Checked setter, which repaints the
					// header itself when attached.
					if ((this._checkState == CheckState.Indeterminate && old == CheckState.Checked)
						|| (this._checkState == CheckState.Checked && old == CheckState.Indeterminate)) {
						this.ParentTable.InvalidateHeader();
					}
				}
			}
		}

		/// <summary>
		/// Maps the bool onto the tri-state value. A checked column keeps Indeterminate rather than
		/// being forced to Checked.
		/// </summary>
		private void updateCheckStateProperty() {
			if (this._checked == true && this.CheckState == CheckState.Unchecked) {
				this.CheckState = CheckState.Checked;
			} else if (this._checked == false && this.CheckState != CheckState.Unchecked) {
				this.CheckState = CheckState.Unchecked;
			}
		}
		#endregion

		#region Caption

		private string caption = String.Empty;
		[Category("Custom")]
		public string Caption {
			get {
				return this.caption;
			}
			set {
				this.caption = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region Fixed

		private bool _fixed = false;
		[Category("Custom")]
		public bool Fixed {
			get {
				return this._fixed;
			}
			set {
				this._fixed = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region Visible

		private bool visible = true;
		[Category("Custom")]
		public bool Visible {
			get {
				return this.visible;
			}
			set {
				this.visible = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region Width

		private int width = 75;
		[Category("Custom")]
		public int Width {
			get {
				return this.width;
			}
			set {
				this.width = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region VisibleWidth
		[Category("Custom")]
		public int VisibleWidth {
			// Computed by the table on each read; returns 0 when detached.
			get {
				if (this.ParentTable == null)
					return 0;
				else
					return this.ParentTable.GetColumnWidth(this);
			}
		}

		#endregion

		#region ColumnIndex
		[Category("Custom")]
		[Browsable(false)]
		public int ColumnIndex {
			get {
				// ColumnIndex and VisibleIndex differ only in the flag passed to GetColumnIndex.
				// Both return 0 while detached, the same value as the first column.
				if (this.ParentTable == null)
					return 0;
				else
					return this.ParentTable.GetColumnIndex(this, false);
			}
		}


		#endregion

		#region VisibleIndex
		[Category("Custom")]
		[Browsable(false)]
		public int VisibleIndex {
			get {
				if (this.ParentTable == null)
					return 0;
				else
					return this.ParentTable.GetColumnIndex(this, true);
			}
		}

		#endregion

		#region AllowSort

		private bool allowSort = false;

		[Category("Custom")]
		public bool AllowSort {
			get {
				return this.allowSort;
			}
			set {
				this.allowSort = value;
				if (this.ParentTable != null)
					this.ParentTable.ReloadColumns();
			}
		}

		#endregion

		#region AllowHighlightText

		private bool allowHighliteText = true;

		[Category("Custom")]
		public bool AllowHighlightText {
			get {
				return this.allowHighliteText;
			}
			set {
				this.allowHighliteText = value;
				if (this.ParentTable != null)
					this.ParentTable.Invalidate();
			}
		}

		#endregion

		#region SortOrder

		private SortOrder sortOrder;

		[Category("Custom")]
		[Browsable(false)]
		public SortOrder SortOrder {
			get { return this.sortOrder; }
			set {
				if (this.sortOrder == value)
					return;
				this.sortOrder = value;
				// A sort runs only for Ascending or Descending. Setting None repaints the header
				// but does not reorder anything.
				if (this.ParentTable != null && sortOrder != SortOrder.None)
					this.ParentTable.Sort(this, this.sortOrder);
				if (this.ParentTable != null)
					this.ParentTable.InvalidateHeader();
			}
		}

		#endregion

		#region AllowHover

		[Category("Custom")]
		public bool AllowHover {
			get {
				// Hover feedback is offered only for sortable columns and CheckBox columns.
				if (this.AllowSort == true)
					return true;
				if (this.ColumnType == TableColumnType.CheckBox)
					return true;
				return false;
			}
		}

		#endregion

		#region AllowEditor

		[Category("Custom")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowEditor {
			get {
				// True only for TextBox, ComboBox and DropDown columns; every other type gets no
				// in-place editor.
				if (this.ColumnType == TableColumnType.TextBox)
					return true;
				if (this.ColumnType == TableColumnType.ComboBox)
					return true;
				if (this.ColumnType == TableColumnType.DropDown)
					return true;
				return false;
			}
		}

		#endregion

		#region Buttons

		private ExtendedList<Button> buttons;
		private ExtendedList<Button> dropButtonList;
		[Category("Custom")]
		[Description("Buttons")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExtendedList<Button> Buttons {
			get {
				// ComboBox and DropDown columns return their own lazily built list holding a
				// single arrow button tagged with this column. The user list is set aside, so
				// buttons assigned through the setter appear only once the type changes to another
				// kind.
				if (this.ColumnType == TableColumnType.ComboBox
					|| this.ColumnType == TableColumnType.DropDown) {
					if (this.dropButtonList == null) {
						Button button = new Button();
						button.Tag = this;
						button.Image = StyleSet.Instance.Default.ArrowSprite.Image;
						this.dropButtonList = new ExtendedList<Button>();
						this.dropButtonList.Add(button);
					}
					return this.dropButtonList;
				} else {
					if (this.buttons == null)
						this.buttons = new ExtendedList<Button>();
					return this.buttons;
				}
			}
			// Replaces only the user list; the drop-down list is never affected.
			set {
				this.buttons = value;
			}
		}

		#endregion

		#region HeaderButtons

		private ExtendedList<Button> headerButtons;

		[Category("Custom")]
		[Description("Buttons")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExtendedList<Button> HeaderButtons {
			get {
				if (this.headerButtons == null)
					this.headerButtons = new ExtendedList<Button>();
				return this.headerButtons;
			}
			set {
				this.headerButtons = value;
			}
		}

		#endregion

		#region HasButtons
		[Category("Custom")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasButtons {
			get {
				// Drop-style columns always report buttons because of their built-in arrow. Other
				// columns report buttons only when the user list exists and is non-empty.
				if (this.ColumnType == TableColumnType.ComboBox
					|| this.ColumnType == TableColumnType.DropDown)
					return true;
				if (this.buttons == null)
					return false;
				if (this.buttons.Count == 0)
					return false;
				return true;
			}
		}

		#endregion

		#region HasHeaderButtons
		[Category("Custom")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasHeaderButtons {
			get {
				// Reads the field directly rather than the property, so checking does not create
				// an empty list.
				if (this.headerButtons == null)
					return false;
				if (this.headerButtons.Count == 0)
					return false;
				return true;
			}
		}

		#endregion

		#region Items

		private List<object> items;
		[Category("Custom")]
		[Description("Items")]
		public List<object> Items {
			get {
				// Created on first access, so callers never receive null unless null was assigned
				// through the setter.
				if (this.items == null)
					this.items = new List<object>();
				return this.items;
			}
			set {
				this.items = value;
			}
		}

		#endregion

		#region MaxPopupItemsCount

		/// <summary>
		/// Defaults to 10. Changing it triggers no reload or repaint.
		/// </summary>
		private int maxPopupItemsCount = 10;
		[Category("Custom")]
		[Description("Max popup items count")]
		public int MaxPopupItemsCount {
			get {
				return this.maxPopupItemsCount;
			}
			set {
				this.maxPopupItemsCount = value;
			}
		}

		#endregion

		#region Image

		private Image image;

		[Browsable(false)]
		[Category("Custom")]
		public Image Image {
			get {
				return image;
			}
			set {
				// Stored without reloading or repainting the table.
				image = value;
			}
		}

		#endregion


		/// <summary>
		/// Only raises Disposed for listeners such as a designer container; nothing else is
		/// released or reset.
		/// </summary>
		public void Dispose() {
			if (this.Disposed != null)
				this.Disposed(this, EventArgs.Empty);
		}


		/// <summary>
		/// Auto-property required by IComponent so the column can sit on a design surface.
		/// </summary>
		public ISite Site {
			get;
			set;
		}

		public event EventHandler Disposed;
	}
}
