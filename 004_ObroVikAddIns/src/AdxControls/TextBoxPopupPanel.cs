/*
 * Shows a list of items in a borderless, read-only DataGridView used as a drop-down popup. When
 * the parent is a ComboBox with ShowDescription set, the popup adds a second column of
 * descriptions. Callers fill Items, with each row keeping its source object in Tag, and read
 * SelectedIndex or SelectedValue back. A click, Enter or Space sets Cancelled to false and Escape
 * sets it to true, and each then raises OnNeedToClose so the owner can close the popup and read
 * Cancelled and the selection. Hovering selects the row under the mouse, and a resize recomputes
 * the column widths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using ObroVik.AddIns.Styles;
using System.Drawing;

namespace ObroVik.AddIns.AdxControls
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TextBoxPopupPanel : UserControl
	{
		private DataGridView dataGridView;
		private DataGridViewTextBoxColumn dataGridColumn;
		/// <summary>
		/// Raised after Cancelled has been set, on a click, Enter, Space or Escape; it is skipped
		/// when no handler is attached.
		/// </summary>
		public event EventHandler OnNeedToClose;
		private DataGridViewTextBoxColumn dataGridDescriptionColumn;
		/// <summary>
		/// Must be set before initControls runs for the description column to be created, which is
		/// why the second constructor assigns it before calling initControls.
		/// </summary>
		public Control ParentControl;

		public int ItemSize
		{
			get
			{
				return dataGridView.RowTemplate.Height;
			}
		}

		/// <summary>
		/// Returns -1 when nothing is selected. The setter ignores negative values and values above
		/// Rows.Count; a value equal to Rows.Count passes and selectRowWithIndex clamps it to the
		/// last row.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				if (dataGridView.SelectedRows == null)
					return -1;

				if (dataGridView.SelectedRows.Count == 0)
					return -1;


				return dataGridView.SelectedRows[0].Index;
			}
			set
			{
				if (value > dataGridView.Rows.Count)
					return;

				if (value < 0)
					return;

				selectRowWithIndex(value);
			}
		}

		/// <summary>
		/// Gets the selected row's Tag, which is the item object stored by Items. Setting null
		/// clears the selection and then selects row 0 if there are any rows. Any other value is
		/// matched against each Tag by reference equality, and a value with no match changes
		/// nothing.
		/// </summary>
		public object SelectedValue
		{
			get
			{
				if (dataGridView.SelectedRows == null)
					return null;

				if (dataGridView.SelectedRows.Count == 0)
					return null;


				return dataGridView.SelectedRows[0].Tag;
			}
			set
			{
				if (value == null)
				{
					dataGridView.ClearSelection();
					selectRowWithIndex(0);

					return;
				}

				foreach (DataGridViewRow row in dataGridView.Rows)
				{
					if (row.Tag == value)
					{
						selectRowWithIndex(row.Index);
						return;
					}
				}

			}
		}

		private List<object> items;
		/// <summary>
		/// Setting replaces every row: the grid is emptied, then one row is added for each item
		/// whose ToString is non-empty. Skipped items make row indices differ from list indices.
		/// With descriptions on, the second cell comes from the parent ComboBox's
		/// TryGetDescription.
		/// </summary>
		public List<object> Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;

				while (dataGridView.Rows.Count > 0)
				{
					dataGridView.Rows.RemoveAt(0);
				}
				bool showDescriptions = this.showDescriptions();

				
				foreach (object item in items)
				{
					string itemValue = item.ToString();

					if (string.IsNullOrEmpty(itemValue))
						continue;

					int index = -1;
					if (showDescriptions)
					{
						string descriptionValue = (ParentControl as ComboBox).TryGetDescription(item);
						index = dataGridView.Rows.Add(new object[] { itemValue, descriptionValue });
					}
					else
					{
						index = dataGridView.Rows.Add(new object[] { itemValue });
					}
					dataGridView.Rows[index].Tag = item;
				}
			}
		}

		/// <summary>
		/// Starts true; only a click, Enter or Space set it to false, and Escape sets it back to
		/// true.
		/// </summary>
		public bool Cancelled = true;

		public TextBoxPopupPanel()
		{
			this.initControls();
		}

		public TextBoxPopupPanel(Control parentControl)
		{
			ParentControl = parentControl;
			this.initControls();
		}

		/// <summary>
		/// Selects the row after the current cell's row; on the last row the index is clamped, so
		/// the selection stays there. A current cell must exist.
		/// </summary>
		public void MoveSelection()
		{
			int index = dataGridView.CurrentCell.RowIndex;
			this.selectRowWithIndex(++index);
		}

		public bool IsGridFocused
		{
			get
			{
				if (this.dataGridView.Focused)
					return true;

				return false;
			}
		}

		public int GetRowsCount()
		{
			if (this.dataGridView == null)
				return 0;

			if (this.dataGridView.Rows == null)
				return 0;

			return this.dataGridView.Rows.Count;
		}

		/// <summary>
		/// Returns the widest item text in pixels, measured with each row's cell font plus padding
		/// (the left padding counted twice, plus the right). Rows whose Tag is null or has empty
		/// text are skipped, and an empty grid gives 0.
		/// </summary>
		public int GetMaxRowWidth()
		{
			int retVal = 0;

			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				if (row.Tag == null)
					continue;

				string rowText = row.Tag.ToString();
				if (string.IsNullOrEmpty(rowText))
					continue;

				Size s = Utils.MeasureText(rowText, row.DefaultCellStyle.Font);
				int rowWidth = s.Width + row.DefaultCellStyle.Padding.Left * 2 + row.DefaultCellStyle.Padding.Right;

				if (rowWidth > retVal)
					retVal = rowWidth;
			}

			return retVal;
		}

		/// <summary>
		/// True only when ParentControl is a ComboBox with ShowDescription set; it is checked both
		/// when the columns are built and when Items is filled.
		/// </summary>
		private bool showDescriptions()
		{
			return ParentControl != null && ParentControl is ComboBox && (ParentControl as ComboBox).ShowDescription;
		}

		/// <summary>
		/// Builds the item column, the optional description column and the grid, styled from
		/// StyleSet.Instance. Row height is the style's item height scaled by DPIUtils, and
		/// ItemSize reports that value.
		/// </summary>
		private void initControls()
		{
			this.Padding = new System.Windows.Forms.Padding(1);
			this.BackColor = StyleSet.Instance.TextBox.PopupBorderColor;

			dataGridColumn = new DataGridViewTextBoxColumn();
			//
			// dataGridColumn
			//
			this.dataGridColumn.Frozen = true;
			this.dataGridColumn.HeaderText = "";
			this.dataGridColumn.Name = "dataGridColumn";
			this.dataGridColumn.ReadOnly = true;
			this.dataGridColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

			if (this.showDescriptions())
			{
				dataGridDescriptionColumn = new DataGridViewTextBoxColumn();
				//
				// dataGridDescriptionColumn
				//
				this.dataGridDescriptionColumn.Frozen = true;
				this.dataGridDescriptionColumn.HeaderText = "";
				this.dataGridDescriptionColumn.Name = "dataGridDescriptionColumn";
				this.dataGridDescriptionColumn.ReadOnly = true;
				this.dataGridDescriptionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
				this.dataGridDescriptionColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
				this.dataGridDescriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			}
			//
			// dataGridView
			//
			this.dataGridView = new System.Windows.Forms.DataGridView();

			this.dataGridView.Dock = DockStyle.Fill;
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToResizeColumns = false;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.BackgroundColor = StyleSet.Instance.ComboBoxItem.GetBackColor(ControlState.Normal);
			this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridView.ColumnHeadersVisible = false;
			// The item column is always index 0, and the description column, when present, is
			// index 1; CellPainting and OnSizeChanged rely on these indices.
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.dataGridColumn });
			if(dataGridDescriptionColumn != null)
				this.dataGridView.Columns.Add(this.dataGridDescriptionColumn);

			this.dataGridView.GridColor = System.Drawing.Color.FromArgb(212, 212, 212);
			this.dataGridView.Location = new System.Drawing.Point(1, 1);
			this.dataGridView.Margin = new System.Windows.Forms.Padding(0);
			this.dataGridView.MultiSelect = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView.RowHeadersVisible = false;

			this.dataGridView.RowTemplate.DefaultCellStyle.Font = StyleSet.Instance.ComboBoxItem.Normal.Font;
			this.dataGridView.RowTemplate.DefaultCellStyle.ForeColor = StyleSet.Instance.ComboBoxItem.Normal.ForeColor;
			this.dataGridView.RowTemplate.DefaultCellStyle.Padding = StyleSet.Instance.ComboBoxItem.TextPaddings;
			this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = StyleSet.Instance.ComboBoxItem.Hover.BackColor;
			this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = StyleSet.Instance.ComboBoxItem.Hover.ForeColor;
			this.dataGridView.RowTemplate.Height = DPIUtils.GetSizeFromDpiInt(StyleSet.Instance.ComboBoxItem.ItemHeight);

			this.dataGridView.ScrollBars = ScrollBars.Vertical;
			this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.CellClick += onCellClick;
			this.dataGridView.CellMouseEnter += onCellMouseEnter;
			this.dataGridView.KeyDown += onKeyDown;
			this.dataGridView.CellPainting += onDataGridView_CellPainting;

			this.Controls.Add(this.dataGridView);
		}

		/// <summary>
		/// Paints description cells in the ComboBox's placeholder color for both the normal and the
		/// selected state, so selecting a row does not switch them to the hover fore color.
		/// </summary>
		void onDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.ColumnIndex == 1 && dataGridDescriptionColumn != null)
			{
				e.CellStyle.ForeColor = (ParentControl as ComboBox).GetPlaceholderForeColor();
				e.CellStyle.SelectionForeColor = (ParentControl as ComboBox).GetPlaceholderForeColor();
			}
		}

		/// <summary>
		/// Clamps index into 0..Rows.Count-1: for example, 7 with 5 rows selects row 4. Does
		/// nothing on an empty grid. Setting CurrentCell as well keeps MoveSelection and keyboard
		/// navigation in step with the selection.
		/// </summary>
		private void selectRowWithIndex(int index)
		{
			if (this.dataGridView.Rows == null)
				return;

			if (this.dataGridView.Rows.Count <= 0)
				return;

			if (index < 0)
				index = 0;

			if (index >= this.dataGridView.Rows.Count)
				index = this.dataGridView.Rows.Count - 1;

			this.dataGridView.Rows[index].Selected = true;
			this.dataGridView.CurrentCell = this.dataGridView.Rows[index].Cells[0];
		}

		/// <summary>
		/// The item column gets the ComboBox inner text box width minus the description share, and
		/// the description column fills the rest of the grid. For example, an inner width of 200
		/// with DescriptionWidthPercent 30 gives a share of 60, so column 0 is 140 and column 1 is
		/// the grid width minus 140. Without descriptions, column 0 spans the whole grid.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// Guards against a call before initControls has created the grid.
			if (this.dataGridView == null)
				return;

			if (dataGridDescriptionColumn != null)
			{

				int descWidth = Convert.ToInt32((ParentControl as ComboBox).InnerTextBox.Width / 100f *
					(ParentControl as ComboBox).DescriptionWidthPercent);

				dataGridView.Columns[0].Width = ((ParentControl as ComboBox).InnerTextBox.Width - descWidth);
				dataGridView.Columns[1].Width = dataGridView.Width - dataGridView.Columns[0].Width;
			}
			else
				dataGridView.Columns[0].Width = dataGridView.Width;
		}

		/// <summary>
		/// Selection follows the mouse: with MultiSelect off, selecting the entered row replaces
		/// the previous selection, and a row that is already selected is left alone.
		/// </summary>
		private void onCellMouseEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (this.dataGridView.SelectedRows.Contains(this.dataGridView.Rows[e.RowIndex]))
				return;

			this.dataGridView.Rows[e.RowIndex].Selected = true;
		}

		private void onCellClick(object sender, DataGridViewCellEventArgs e)
		{
			Cancelled = false;

			if (OnNeedToClose != null)
				OnNeedToClose(this, EventArgs.Empty);
		}

		/// <summary>
		/// Escape cancels and Enter confirms. Both mark the key handled so the grid does not also
		/// act on it, for example by moving to the next row on Enter.
		/// </summary>
		private void onKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				Cancelled = true;

				if (OnNeedToClose != null)
					OnNeedToClose(this, EventArgs.Empty);

				return;
			}

			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
			{
				e.Handled = true;

				Cancelled = false;
				if (OnNeedToClose != null)
					OnNeedToClose(this, EventArgs.Empty);

				return;
			}

		}

		/// <summary>
		/// Space is caught here, before the grid processes it as an ordinary key, and confirms the
		/// selection; returning true stops any further processing of the key.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Space)
			{
				Cancelled = false;

				if (OnNeedToClose != null)
					OnNeedToClose(this, EventArgs.Empty);

				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

	}

}
