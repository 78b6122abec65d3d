// The example host program, standing in for Excel with the add-in framework: its window shows the
// Excel stand-in's active sheet in a grid whose selected cells are Excel's selection, the
// add-in's ribbon (a click raises the button's OnClick) and Excel's status bar text;
// it connects the add-in at start and disconnects it on close, writing the sheet back to its CSV.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    /// <summary>
    /// Compared with Excel the window shows far less: the active sheet's cell text, bold font and
    /// selection, and of the add-in's ribbon just its visible tabs, groups and buttons.
    /// </summary>
    internal class HostForm : Form
    {
        private const string Title = "Excel (example host)";
        private readonly Excel.ApplicationClass excel = new Excel.ApplicationClass();
        private readonly string progId, csvPath;
        private readonly DataGridView grid = new DataGridView();
        private readonly TabControl ribbon = new TabControl();
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel(), addinStatus = new ToolStripStatusLabel();
        private readonly List<ToolStripButton> ribbonButtons = new List<ToolStripButton>();
        private readonly Timer timer = new Timer { Interval = 500 };
        private readonly Font boldFont;
        private ADXAddinModule module;
        private Excel.Workbook book;
        private bool syncing, refreshPending;

        public HostForm(string progId, string csvPath)
        {
            this.progId = progId;
            this.csvPath = csvPath;
            Text = Title;
            Size = new Size(1000, 700);

            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            grid.RowHeadersWidth = 60;
            boldFont = new Font(grid.Font, FontStyle.Bold);
            grid.CellValueNeeded += (s, e) => e.Value = Convert.ToString(Cell(e.RowIndex, e.ColumnIndex)?.Value);
            grid.CellValuePushed += (s, e) => Guard(() => Cell(e.RowIndex, e.ColumnIndex).Formula = Convert.ToString(e.Value));
            grid.CellFormatting += (s, e) => { if (Cell(e.RowIndex, e.ColumnIndex)?.Font.Bold is true) e.CellStyle.Font = boldFont; };
            grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), grid.Font,
                new Rectangle(e.RowBounds.Left, e.RowBounds.Top, grid.RowHeadersWidth, e.RowBounds.Height), grid.RowHeadersDefaultCellStyle.ForeColor);
            grid.SelectionChanged += (s, e) => { if (!syncing) PushSelection(); };

            ribbon.Dock = DockStyle.Top;
            ribbon.Height = 96;
            ribbon.Visible = false;
            StatusStrip statusStrip = new StatusStrip();
            status.Spring = true;
            status.TextAlign = ContentAlignment.MiddleLeft;
            statusStrip.Items.AddRange(new ToolStripItem[] { status, addinStatus });
            Controls.AddRange(new Control[] { grid, ribbon, statusStrip });

            // the Excel stand-in's events bring the add-in's changes to the window
            excel.SheetChange += (sh, target) => RefreshSoon();
            excel.SheetSelectionChange += (sh, target) => RefreshSoon();
            excel.SheetActivate += sh => RefreshSoon();
            excel.WorkbookActivate += wb => RefreshSoon();
            timer.Tick += (s, e) => RefreshStatus();
        }

        private Excel.Worksheet Sheet => excel.ActiveSheet as Excel.Worksheet;

        private Excel.Range Cell(int row, int column) => row < 0 || column < 0 || Sheet == null ? null : (Excel.Range)Sheet.Cells[row + 1, column + 1];

        /// <summary>Start-up: creates and connects the add-in, then opens the workbook as Excel does after loading its add-ins.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            module = Program.CreateModule(progId, out string note);
            addinStatus.Text = note;
            if (module != null)
            {
                Guard(() => module.HostConnect(excel, Handle));
                BuildRibbon();
            }
            Guard(() => book = csvPath != null && File.Exists(csvPath) ? excel.Workbooks.Open(csvPath) : excel.Workbooks.Add());
            book = book ?? excel.ActiveWorkbook;
            RefreshView();
            timer.Start();
        }

        /// <summary>Shut-down: disconnects the add-in and writes the sheet back to the CSV file.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            timer.Stop();
            if (module != null)
                Guard(module.HostDisconnect);
            // The sheet is written back without asking, where Excel asks whether to save a changed
            // workbook.
            if (csvPath != null && book != null)
                Guard(() => book.SaveAs(csvPath));
            base.OnFormClosing(e);
        }

        private void BuildRibbon()
        {
            foreach (ADXRibbonTab tab in module.RibbonTabs.Where(t => t.Visible))
            {
                ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, ImageScalingSize = new Size(32, 32) };
                foreach (ADXRibbonGroup group in tab.Controls.Where(g => g.Visible))
                {
                    if (strip.Items.Count > 0)
                        strip.Items.Add(new ToolStripSeparator());
                    strip.Items.Add(new ToolStripLabel(group.Caption) { ForeColor = SystemColors.GrayText });
                    foreach (ADXRibbonButton button in Buttons(group.Controls))
                    {
                        Image glyph = button.Glyph?.ToBitmap() ?? (button.ImageList != null && button.Image >= 0 && button.Image < button.ImageList.Images.Count
                            ? button.ImageList.Images[button.Image] : null);
                        ToolStripButton item = new ToolStripButton(button.Caption, glyph) { Tag = button, TextImageRelation = TextImageRelation.ImageAboveText, ToolTipText = button.ScreenTip };
                        item.Click += (s, e) => { Guard(() => button.PerformClick()); RefreshView(); };
                        ribbonButtons.Add(item);
                        strip.Items.Add(item);
                    }
                }
                TabPage page = new TabPage(tab.Caption);
                page.Controls.Add(strip);
                ribbon.TabPages.Add(page);
            }
            ribbon.Visible = ribbon.TabPages.Count > 0;
        }

        /// <summary>
        /// Buttons inside boxes are flattened into their group and other ribbon controls are
        /// dropped, where Excel shows every control type the ribbon defines.
        /// </summary>
        private static IEnumerable<ADXRibbonButton> Buttons(IEnumerable<ADXRibbonComponent> controls)
            => controls.Where(c => c.Visible).SelectMany(c => c is ADXRibbonBox box ? Buttons(box.Controls)
                : c is ADXRibbonButton b ? new[] { b } : Enumerable.Empty<ADXRibbonButton>());

        private void RefreshSoon()
        {
            if (syncing || refreshPending || !IsHandleCreated)
                return;
            refreshPending = true;
            BeginInvoke((Action)RefreshView);
        }

        /// <summary>Shows the model: the active sheet's cells and selection, the status line and buttons.</summary>
        private void RefreshView()
        {
            refreshPending = false;
            Excel.Worksheet sheet = Sheet;
            Text = (excel.ActiveWorkbook != null ? excel.ActiveWorkbook.Name + " - " : "") + Title;
            if (sheet != null)
            {
                Excel.Range used = sheet.UsedRange, selection = (Excel.Range)excel.Selection;
                // The grid covers the used area plus a margin of 30 rows and 4 columns, with at
                // least 12 columns, not the whole sheet as Excel does.
                int rows = Math.Max(used.Row + used.Rows.Count - 1, selection.Row) + 30;
                int columns = Math.Max(Math.Max(used.Column + used.Columns.Count - 1, selection.Column) + 4, 12);
                syncing = true;
                while (grid.ColumnCount < columns)
                    grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = ColumnName(grid.ColumnCount + 1), SortMode = DataGridViewColumnSortMode.NotSortable });
                while (grid.ColumnCount > columns)
                    grid.Columns.RemoveAt(grid.ColumnCount - 1);
                grid.RowCount = rows;
                syncing = false;
                grid.Invalidate();
                PullSelection(selection);
            }
            RefreshStatus();
        }

        private void RefreshStatus()
        {
            status.Text = excel.StatusBar as string ?? "Ready";
            foreach (ToolStripButton item in ribbonButtons)
            {
                ADXRibbonButton button = (ADXRibbonButton)item.Tag;
                item.Text = button.Caption;
                item.Enabled = button.Enabled;
                item.Visible = button.Visible;
            }
        }

        /// <summary>Excel's selection to the grid: whole columns as selected columns, other areas cell by cell.</summary>
        private void PullSelection(Excel.Range selection)
        {
            syncing = true;
            try
            {
                grid.CurrentCell = grid[Math.Min(selection.Column, grid.ColumnCount) - 1, Math.Min(selection.Row, grid.RowCount) - 1];
                grid.ClearSelection();
                foreach (Excel.Range area in selection.Areas)
                    for (int c = area.Column; c < area.Column + area.Columns.Count && c <= grid.ColumnCount; c++)
                        if (area.Rows.Count == area.EntireColumn.Rows.Count)
                            grid.Columns[c - 1].Selected = true;
                        else
                            for (int r = area.Row; r < area.Row + area.Rows.Count && r <= grid.RowCount; r++)
                                grid[c - 1, r - 1].Selected = true;
            }
            finally
            {
                syncing = false;
            }
        }

        /// <summary>The grid's selection to Excel: selected columns as "A:A", other cells as blocks of rows' runs.</summary>
        private void PushSelection()
        {
            if (Sheet == null || grid.SelectedCells.Count == 0)
                return;
            HashSet<int> whole = new HashSet<int>(grid.SelectedColumns.Cast<DataGridViewColumn>().Select(c => c.Index));
            List<string> areas = whole.OrderBy(c => c).Select(c => ColumnName(c + 1) + ":" + ColumnName(c + 1)).ToList();
            List<int[]> runs = new List<int[]>(), blocks = new List<int[]>(); // row1, column1, row2, column2
            foreach (DataGridViewCell cell in grid.SelectedCells.Cast<DataGridViewCell>().Where(c => !whole.Contains(c.ColumnIndex))
                         .OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex))
            {
                int r = cell.RowIndex + 1, c = cell.ColumnIndex + 1;
                int[] last = runs.LastOrDefault();
                if (last != null && last[0] == r && last[3] == c - 1)
                    last[3] = c;
                else
                    runs.Add(new[] { r, c, r, c });
            }
            foreach (int[] run in runs)
            {
                int[] above = blocks.FirstOrDefault(b => b[2] == run[0] - 1 && b[1] == run[1] && b[3] == run[3]);
                if (above != null)
                    above[2] = run[0];
                else
                    blocks.Add(run);
            }
            areas.AddRange(blocks.Select(b => ColumnName(b[1]) + b[0] + (b[0] == b[2] && b[1] == b[3] ? "" : ":" + ColumnName(b[3]) + b[2])));
            syncing = true;
            try
            {
                Guard(() => Sheet.get_Range(string.Join(",", areas)).Select());
            }
            finally
            {
                syncing = false;
            }
        }

        private static string ColumnName(int n)
        {
            string name = "";
            for (; n > 0; n = (n - 1) / 26)
                name = (char)('A' + (n - 1) % 26) + name;
            return name;
        }

        /// <summary>Runs a call into the add-in or the model; an exception it throws is shown in a message box.</summary>
        private static void Guard(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                ShowError(e);
            }
        }

        internal static void ShowError(Exception e)
        {
            MessageBox.Show(e.ToString(), Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
