/*
 * Runs the Split Names dialog inside Excel. The static Execute checks that Excel is in the
 * foreground, the active sheet is a worksheet, only one sheet is selected, and a licence or trial
 * is valid, then shows the form modally. The form fills the source column from the current
 * selection and lets the user pick a source column and a destination top-left cell through Excel's
 * range input box. The chosen name parts are stored as flags in an AppOptions object that
 * ActionProcess also holds. Run validates the inputs, passes the ranges to ActionProcess and runs
 * it; its BeforeStart and AfterFinish events switch the Close button to Stop and back and set
 * DialogResult to close the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using ObroVik.AddIns.Common;
using ObroVik.AddIns.Common.Windows;
using AddinExpress.MSO;
using ObroVik.AddIns.Common.XL;
using ObroVik.AddIns.XL;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;

using ObroVik.AddIns.XLSplitNames.Classes;

using Timer = System.Timers.Timer;

using Excel = Microsoft.Office.Interop.Excel;
using XL = ObroVik.AddIns.XL;
using adxWindows = ObroVik.AddIns.Windows.NativeMethods;
using DevExpress.Skins;

namespace ObroVik.AddIns.XLSplitNames.Forms
{
    /// <summary>
    /// Modal dialog. At most one instance is tracked at a time, through the static activeForm
    /// field, which Execute sets and clears.
    /// </summary>
    public class xsnSplitNamesForm : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components = null;
        private ObroVik.AddIns.Templates.DialogTemplate dialogTemplate;
        private DevExpress.XtraEditors.ButtonEdit edResultRange;
        private DevExpress.XtraEditors.ButtonEdit edSourceRange;
        private DevExpress.XtraEditors.LabelControl lblSelectResultRange;
        private DevExpress.XtraEditors.LabelControl lblSelectSourceRange;
        private DevExpress.XtraEditors.GroupControl gbInsertNameParts;
        private DevExpress.XtraEditors.CheckEdit cbInsertSuffix;
        private DevExpress.XtraEditors.CheckEdit cbInsertPrefix;
        private DevExpress.XtraEditors.CheckEdit cbInsertLastName;
        private DevExpress.XtraEditors.CheckEdit cbInsertMiddleName;
        private DevExpress.XtraEditors.CheckEdit cbInsertFirstName;
        private DevExpress.XtraEditors.CheckEdit cbColumnHasHeader;
        private DevExpress.XtraEditors.ProgressBarControl pbSearch;
        private System.Windows.Forms.TableLayoutPanel OptionsCheckboxLayoutPanel;

        /// <summary>
        /// Non-null only while Execute is creating or showing a dialog. Execute returns false at
        /// once when this field is set, which blocks a second dialog; its finally block always
        /// resets the field to null.
        /// </summary>
        internal static xsnSplitNamesForm activeForm = null;
        /// <summary>
        /// Performs the split. It receives the same Options instance as this form, so values
        /// written to Options in ProcessData before Run are the ones it sees.
        /// </summary>
        private readonly ActionProcess ActionProcess = null;
        /// <summary>
        /// Maps each name-part flag to its checkbox. The constructor uses it to load the checkbox
        /// states and ProcessData uses it to collect them, so a new name part needs only a new
        /// entry here.
        /// </summary>
        private readonly Dictionary<NamePartValues, DevExpress.XtraEditors.CheckEdit> arrNamePartCheckBox;
        /// <summary>
        /// Holds the last saved choices. ProcessData overwrites NameParts and ColumnHasHeader on
        /// every run, and saves them only after every validation has passed.
        /// </summary>
        private readonly AppOptions Options = null;

        public xsnSplitNamesForm()
        {
            // Registers the custom skin assembly before any controls are created in
            // InitializeComponent.
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(
                typeof(DevExpress.UserSkins.IxnenexSP).Assembly);

            this.InitializeComponent();
            this.ApplyDefaultSkinStyle();
            UserLookAndFeel.Default.StyleChanged += this.DefaultLookAndFeel_StyleChanged;

            using (var info = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
            {
                // A licensed copy hides the Activate button. The OK (Run) button stays enabled
                // while the copy is licensed or has trial days left; with zero trial days it is
                // disabled.
                if (info.ActivatedVersion)
                    this.dialogTemplate.ShowActivateButton = DevExpress.XtraBars.BarItemVisibility.Never;

                this.dialogTemplate.EnableOkButton = info.ActivatedVersion || info.TrialDays > 0;
            }

            this.Text = "Split Names for Microsoft Excel";
            // With DialogResult None, clicking Run does not close the form by itself. The form
            // closes only when ProcessData or ActionProcess_AfterFinish sets DialogResult.
            this.dialogTemplate.ButtonOK.DialogResult = DialogResult.None;
            this.dialogTemplate.ButtonCancel.Text = "Close";
            AcceptButton = this.dialogTemplate.ButtonOK;
            CancelButton = this.dialogTemplate.ButtonCancel;

            this.Options = new AppOptions();

            this.arrNamePartCheckBox = new Dictionary<NamePartValues, DevExpress.XtraEditors.CheckEdit>
                                           {
                                               {NamePartValues.Prefix, this.cbInsertPrefix},
                                               {NamePartValues.FirstName, this.cbInsertFirstName},
                                               {NamePartValues.MiddleName, this.cbInsertMiddleName},
                                               {NamePartValues.LastName, this.cbInsertLastName},
                                               {NamePartValues.Suffix, this.cbInsertSuffix}
                                           };

            // Flag test. For example, with NameParts = FirstName | LastName, only those two
            // checkboxes start checked, because (Key & NameParts) equals Key only for flags that
            // are contained in NameParts.
            foreach (KeyValuePair<NamePartValues, DevExpress.XtraEditors.CheckEdit> item in this.arrNamePartCheckBox)
                item.Value.Checked = (item.Key & this.Options.NameParts) == item.Key;

            // Event wiring: BeforeStart and AfterFinish bracket each Run and reconfigure the
            // buttons. The progress bar is handed to ActionProcess through an adapter.
            this.ActionProcess = new ActionProcess(this.Options);
            this.ActionProcess.ProgressIndicator = new ProgressBarInetrfaceAdapter(this.pbSearch);
            this.ActionProcess.BeforeStart += this.ActionProcess_BeforeStart;
            this.ActionProcess.AfterFinish += this.ActionProcess_AfterFinish;
            this.ActionProcess.ProcessRows += this.ActionProcess_ProcessRows;

            // Init range address
            Excel.Range SourceColumn = null;
            try
            {
                // The source field starts with the first column of the current selection, expanded
                // to its data region or table. That range is also selected on the sheet so the
                // user can see it.
                SourceColumn = AutoExpandFirstColumnRange(adxExcelUtils.Application.Selection as Excel.Range);
                this.edSourceRange.Text = SourceColumn.get_AddressLocal(
                    true,
                    true,
                    adxExcelUtils.Application.ReferenceStyle,
                    false,
                    System.Type.Missing);

                adxRangeUtils.RangeSelect(SourceColumn);
            }
            finally
            {
                // The finally block releases the COM reference and sets the cursor even when
                // reading the selection fails.
                adxUtils.ReleaseComObject(SourceColumn);
                SourceColumn = null;

                adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Both range edit boxes use edSourceRange_ButtonClick, which tells them
        /// apart by sender, and each box opens the range picker on F4. The OK button is labelled
        /// Run.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.dialogTemplate = new ObroVik.AddIns.Templates.DialogTemplate();
            this.pbSearch = new DevExpress.XtraEditors.ProgressBarControl();
            this.lblSelectSourceRange = new DevExpress.XtraEditors.LabelControl();
            this.edSourceRange = new DevExpress.XtraEditors.ButtonEdit();
            this.gbInsertNameParts = new DevExpress.XtraEditors.GroupControl();
            this.OptionsCheckboxLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.cbInsertFirstName = new DevExpress.XtraEditors.CheckEdit();
            this.cbInsertSuffix = new DevExpress.XtraEditors.CheckEdit();
            this.cbInsertMiddleName = new DevExpress.XtraEditors.CheckEdit();
            this.cbInsertPrefix = new DevExpress.XtraEditors.CheckEdit();
            this.cbInsertLastName = new DevExpress.XtraEditors.CheckEdit();
            this.cbColumnHasHeader = new DevExpress.XtraEditors.CheckEdit();
            this.lblSelectResultRange = new DevExpress.XtraEditors.LabelControl();
            this.edResultRange = new DevExpress.XtraEditors.ButtonEdit();
            ((System.ComponentModel.ISupportInitialize)(this.dialogTemplate.InnerPanel)).BeginInit();
            this.dialogTemplate.InnerPanel.SuspendLayout();
            this.dialogTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edSourceRange.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbInsertNameParts)).BeginInit();
            this.gbInsertNameParts.SuspendLayout();
            this.OptionsCheckboxLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertFirstName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertSuffix.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertMiddleName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertPrefix.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertLastName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbColumnHasHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edResultRange.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // dialogTemplate
            // 
            this.dialogTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dialogTemplate.EnableOkButton = true;
            // 
            // dialogTemplate.InnerPanel
            // 
            this.dialogTemplate.InnerPanel.Controls.Add(this.pbSearch);
            this.dialogTemplate.InnerPanel.Controls.Add(this.lblSelectSourceRange);
            this.dialogTemplate.InnerPanel.Controls.Add(this.edSourceRange);
            this.dialogTemplate.InnerPanel.Controls.Add(this.cbColumnHasHeader);
            this.dialogTemplate.InnerPanel.Controls.Add(this.gbInsertNameParts);
            this.dialogTemplate.InnerPanel.Controls.Add(this.lblSelectResultRange);
            this.dialogTemplate.InnerPanel.Controls.Add(this.edResultRange);
            this.dialogTemplate.InnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dialogTemplate.InnerPanel.Location = new System.Drawing.Point(6, 6);
            this.dialogTemplate.InnerPanel.Name = "Panel";
            this.dialogTemplate.InnerPanel.Size = new System.Drawing.Size(268, 263);
            this.dialogTemplate.InnerPanel.TabIndex = 14;
            this.dialogTemplate.Location = new System.Drawing.Point(0, 0);
            this.dialogTemplate.MinimumSize = new System.Drawing.Size(280, 250);
            this.dialogTemplate.Name = "dialogTemplate";
            this.dialogTemplate.ShowActivateButton = DevExpress.XtraBars.BarItemVisibility.Always;
            this.dialogTemplate.ShowOptionsButton = DevExpress.XtraBars.BarItemVisibility.Never;
            this.dialogTemplate.ShowSupportButton = DevExpress.XtraBars.BarItemVisibility.Always;
            this.dialogTemplate.Size = new System.Drawing.Size(280, 351);
            this.dialogTemplate.TabIndex = 13;
            this.dialogTemplate.TextOkButton = "Run";
            this.dialogTemplate.AdxSupportClick += this.dialogTemplate_AdxSupportClick;
            this.dialogTemplate.AdxLogoClick += this.dialogTemplate_AdxLogoClick;
            this.dialogTemplate.AdxActivateClick += this.dialogTemplate_AdxActivateClick;
            this.dialogTemplate.AdxOkClick += this.dialogTemplate_AdxOkClick;
            this.dialogTemplate.AdxAboutClick += this.dialogTemplate_AdxAboutClick;
            this.dialogTemplate.AdxHelpClick += this.dialogTemplate_AdxHelpClick;
            // 
            // pbSearch
            // 
            this.pbSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbSearch.Location = new System.Drawing.Point(2, 243);
            this.pbSearch.Name = "pbSearch";
            this.pbSearch.Properties.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.pbSearch.Properties.Appearance.Options.UseBackColor = true;
            this.pbSearch.Size = new System.Drawing.Size(264, 18);
            this.pbSearch.TabIndex = 13;
            // 
            // lblSelectSourceRange
            // 
            this.lblSelectSourceRange.Location = new System.Drawing.Point(10, 8);
            this.lblSelectSourceRange.Name = "lblSelectSourceRange";
            this.lblSelectSourceRange.Size = new System.Drawing.Size(104, 13);
            this.lblSelectSourceRange.TabIndex = 1;
            this.lblSelectSourceRange.Text = "Select source column:";
            // 
            // edSourceRange
            // 
            this.edSourceRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edSourceRange.Location = new System.Drawing.Point(10, 27);
            this.edSourceRange.Name = "edSourceRange";
            this.edSourceRange.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 11, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, Properties.Resources.selectRange_NEW, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject1, "Press F4 to display a simple dialog box that will help you select the range needed.", null, null)});
            this.edSourceRange.Size = new System.Drawing.Size(248, 22);
            this.edSourceRange.TabIndex = 0;
            this.edSourceRange.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edSourceRange_ButtonClick);
            // 
            // cbColumnHasHeader
            // 
            this.cbColumnHasHeader.Location = new System.Drawing.Point(10, 55);
            this.cbColumnHasHeader.Name = "cbColumnHasHeader";
            this.cbColumnHasHeader.Properties.AutoWidth = true;
            this.cbColumnHasHeader.Properties.Caption = Localization.ui.cbColumnHasHeaderCaption;
            this.cbColumnHasHeader.TabIndex = 1;
            // 
            // gbInsertNameParts
            // 
            this.gbInsertNameParts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInsertNameParts.Controls.Add(this.OptionsCheckboxLayoutPanel);
            this.gbInsertNameParts.Location = new System.Drawing.Point(10, 80);
            this.gbInsertNameParts.Name = "gbInsertNameParts";
            this.gbInsertNameParts.Size = new System.Drawing.Size(248, 105);
            this.gbInsertNameParts.TabIndex = 1;
            this.gbInsertNameParts.Text = "Add columns";
            // 
            // OptionsCheckboxLayoutPanel
            // 
            this.OptionsCheckboxLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.OptionsCheckboxLayoutPanel.ColumnCount = 1;
            this.OptionsCheckboxLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.OptionsCheckboxLayoutPanel.Controls.Add(this.cbInsertFirstName, 0, 0);
            this.OptionsCheckboxLayoutPanel.Controls.Add(this.cbInsertSuffix, 0, 4);
            this.OptionsCheckboxLayoutPanel.Controls.Add(this.cbInsertMiddleName, 0, 1);
            this.OptionsCheckboxLayoutPanel.Controls.Add(this.cbInsertPrefix, 0, 3);
            this.OptionsCheckboxLayoutPanel.Controls.Add(this.cbInsertLastName, 0, 2);
            this.OptionsCheckboxLayoutPanel.Location = new System.Drawing.Point(15, 25);
            this.OptionsCheckboxLayoutPanel.Name = "OptionsCheckboxLayoutPanel";
            this.OptionsCheckboxLayoutPanel.RowCount = 5;
            this.OptionsCheckboxLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.OptionsCheckboxLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.OptionsCheckboxLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.OptionsCheckboxLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.OptionsCheckboxLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.OptionsCheckboxLayoutPanel.Size = new System.Drawing.Size(218, 75);
            this.OptionsCheckboxLayoutPanel.TabIndex = 5;
            // 
            // cbInsertFirstName
            // 
            this.cbInsertFirstName.AutoSizeInLayoutControl = true;
            this.cbInsertFirstName.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbInsertFirstName.Location = new System.Drawing.Point(3, 3);
            this.cbInsertFirstName.Name = "cbInsertFirstName";
            this.cbInsertFirstName.Properties.AutoHeight = false;
            this.cbInsertFirstName.Properties.AutoWidth = true;
            this.cbInsertFirstName.Properties.Caption = "First name";
            this.cbInsertFirstName.Size = new System.Drawing.Size(70, 9);
            this.cbInsertFirstName.TabIndex = 0;
            // 
            // cbInsertSuffix
            // 
            this.cbInsertSuffix.AutoSizeInLayoutControl = true;
            this.cbInsertSuffix.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbInsertSuffix.Location = new System.Drawing.Point(3, 63);
            this.cbInsertSuffix.Name = "cbInsertSuffix";
            this.cbInsertSuffix.Properties.AutoHeight = false;
            this.cbInsertSuffix.Properties.AutoWidth = true;
            this.cbInsertSuffix.Properties.Caption = "Name suffix / post-nominal letters";
            this.cbInsertSuffix.Size = new System.Drawing.Size(182, 9);
            this.cbInsertSuffix.TabIndex = 4;
            // 
            // cbInsertMiddleName
            // 
            this.cbInsertMiddleName.AutoSizeInLayoutControl = true;
            this.cbInsertMiddleName.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbInsertMiddleName.Location = new System.Drawing.Point(3, 18);
            this.cbInsertMiddleName.Name = "cbInsertMiddleName";
            this.cbInsertMiddleName.Properties.AutoHeight = false;
            this.cbInsertMiddleName.Properties.AutoWidth = true;
            this.cbInsertMiddleName.Properties.Caption = "Middle name";
            this.cbInsertMiddleName.Size = new System.Drawing.Size(79, 9);
            this.cbInsertMiddleName.TabIndex = 1;
            // 
            // cbInsertPrefix
            // 
            this.cbInsertPrefix.AutoSizeInLayoutControl = true;
            this.cbInsertPrefix.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbInsertPrefix.Location = new System.Drawing.Point(3, 48);
            this.cbInsertPrefix.Name = "cbInsertPrefix";
            this.cbInsertPrefix.Properties.AutoHeight = false;
            this.cbInsertPrefix.Properties.AutoWidth = true;
            this.cbInsertPrefix.Properties.Caption = "Salutation / title";
            this.cbInsertPrefix.Size = new System.Drawing.Size(96, 9);
            this.cbInsertPrefix.TabIndex = 3;
            // 
            // cbInsertLastName
            // 
            this.cbInsertLastName.AutoSizeInLayoutControl = true;
            this.cbInsertLastName.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbInsertLastName.Location = new System.Drawing.Point(3, 33);
            this.cbInsertLastName.Name = "cbInsertLastName";
            this.cbInsertLastName.Properties.AutoHeight = false;
            this.cbInsertLastName.Properties.AutoWidth = true;
            this.cbInsertLastName.Properties.Caption = "Last name";
            this.cbInsertLastName.Size = new System.Drawing.Size(69, 9);
            this.cbInsertLastName.TabIndex = 2;
            // 
            // lblSelectResultRange
            // 
            this.lblSelectResultRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSelectResultRange.Location = new System.Drawing.Point(10, 193);
            this.lblSelectResultRange.Name = "lblSelectResultRange";
            this.lblSelectResultRange.Size = new System.Drawing.Size(153, 13);
            this.lblSelectResultRange.TabIndex = 2;
            this.lblSelectResultRange.Text = "Select destination (top left cell):";
            // 
            // edResultRange
            // 
            this.edResultRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edResultRange.Location = new System.Drawing.Point(10, 212);
            this.edResultRange.Name = "edResultRange";
            this.edResultRange.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 11, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, Properties.Resources.selectRange_NEW, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject2, "Press F4 to display a simple dialog box that will help you select the range needed.", null, null)});
            this.edResultRange.Size = new System.Drawing.Size(248, 22);
            this.edResultRange.TabIndex = 2;
            this.edResultRange.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edSourceRange_ButtonClick);
            // 
            // xsnSplitNamesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(280, 351);
            this.Controls.Add(this.dialogTemplate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "xsnSplitNamesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Split Names for Microsoft Excel";
            ((System.ComponentModel.ISupportInitialize)(this.dialogTemplate.InnerPanel)).EndInit();
            this.dialogTemplate.InnerPanel.ResumeLayout(false);
            this.dialogTemplate.InnerPanel.PerformLayout();
            this.dialogTemplate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edSourceRange.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbInsertNameParts)).EndInit();
            this.gbInsertNameParts.ResumeLayout(false);
            this.OptionsCheckboxLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertFirstName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertSuffix.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertMiddleName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertPrefix.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbInsertLastName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbColumnHasHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edResultRange.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private void ApplyDefaultSkinStyle()
        {
        }

        /// <summary>
        /// Re-applies the skin style whenever the global look-and-feel changes. The constructor
        /// subscribes this handler to that static event.
        /// </summary>
        private void DefaultLookAndFeel_StyleChanged(object sender, EventArgs e)
        {
            this.ApplyDefaultSkinStyle();
        }

        /// <summary>
        /// Runs the dialog for the current add-in module; a warning raised on the way is shown.
        /// </summary>
        internal static bool Execute()
        {
            try
            {
                // A warning thrown by the guards in the overload below, such as the one for
                // multiple selected sheets, becomes a message box and a false return.
                return Execute(AddinModule.CurrentInstance);
            }
            catch (EAdxExcelAddinWarning ex)
            {
                MessageBoxHtml.Show(ex.Message, "Split Names for Microsoft Excel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Statically execute the dialog.
        /// </summary>
        /// <param name="addinModule">The IADXAddinModule interface reference.</param>
        public static bool Execute(ADXAddinModule addinModule)
        {
            bool Result = false;
            // Re-entry guard: a second call while a dialog is open does nothing.
            if (activeForm != null)
            {
                return false;
            }

            // Continues only when Excel's main window, identified by its window class, is in the
            // foreground; otherwise it returns false quietly.
            if (string.Compare(adxWindows.GetClassName(adxWindows.GetForegroundWindow()), "XLMAIN", StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            if (!adxOfficeUtils.CheckSupportedOfficeVersion(addinModule,
                "Split Names",
                Consts.msgNotSupportedVersion, AddinImages.split_names_all_16_64)
            )
            {
                return false;
            }

            // Chart sheets and other non-worksheets end the call without a message.
            if (!(adxWorksheetUtils.IsWorksheet( adxExcelUtils.Application.ActiveSheet)))
            {
                return false;
            }

            // Grouped sheets are rejected with a warning that names the active workbook. The
            // warning propagates to the caller rather than returning false.
            if( (adxExcelUtils.Application.ActiveWindow != null) &&
                ( adxExcelUtils.Application.ActiveWindow.SelectedSheets.Count > 1))
                {
                    throw new EAdxExcelAddinWarning(
                        string.Format( "Multiple sheets are selected in workbook \"{0}\".\nFor correct work of the Split Names please ungroup sheets and run the add-in again.",
                            (adxExcelUtils.Application.ActiveWorkbook as Excel.Workbook).Name));
                }

            using (var info = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
            {
                if (info.ActivatedVersion)
                {
                    activeForm = new xsnSplitNamesForm();
                }
                else
                {
                    // An unlicensed copy with no trial days left shows the trial form and does not
                    // open the dialog. With 1 to 5 days left, the trial form is shown first and
                    // then the dialog opens.
                    if (info.TrialDays < 1)
                    {
                        info.ShowTrialForm();
                        activeForm = null;
                        return false;
                    }

                    if (info.TrialDays <= 5)
                        info.ShowTrialForm();

                    activeForm = new xsnSplitNamesForm();
                }
            }

            try
            {
                // Result is true only when the form closes with OK, which ProcessData or
                // AfterFinish sets after a successful run; only then is the final summary message
                // shown.
                Result = (activeForm.ShowDialog() == DialogResult.OK);
                if (Result)
                    MessageBoxHtml.Show(activeForm.ActionProcess.GetFinalMessage(), "Split Names", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return Result;
            }
            finally
            {
                // Runs on every exit, including exceptions. It clears the re-entry guard, resets
                // find options on the active sheet, turns screen updating back on, restores
                // Interactive if it was switched off, and returns the cursor to the default.
                activeForm = null;

                adxWorksheetUtils.ResetFindOptions( adxExcelUtils.Application.ActiveSheet as Excel.Worksheet);
                adxExcelUtils.Application.ScreenUpdating = true;

                if (!adxExcelUtils.Application.Interactive)
                    adxExcelUtils.Application.Interactive = true;

                adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlDefault;
            }
        }

        private void ShowHelp()
        {
            adxHtmlHelp.ShowHelp(Localization.strings.ProductHelpLink);
        }

        private void ProcessData()
        {
            try
            {
                // Validation order is source text, destination text, name parts, then the
                // destination check in ActionProcess. The first failure throws a warning that
                // carries the control to focus.
                if (string.IsNullOrEmpty(this.edSourceRange.Text))
                    throw new EAdxExcelAddinWarning(
                        "No source column is selected. Please select a column with names that you want to split",
                        this.edSourceRange);

                if (string.IsNullOrEmpty(this.edResultRange.Text))
                    throw new EAdxExcelAddinWarning(
                        "No destination is selected. Please select a top left cell to place the results.",
                        this.edResultRange);

                Excel.Range src = null;
                try
                {
                    // The address text is resolved to a range. An unparsable address raises an
                    // exception that the catch block below handles.
                    src = XL.adxRangeUtils.RangeByAddressLocal(this.edSourceRange.Text);
                    this.ActionProcess.SourceColumnRange = src;

                    XL.adxRangeUtils.RangeSelect(this.ActionProcess.SourceColumnRange);
                }
                finally
                {
                    src = null;
                    adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
                }

                try
                {
                    src = XL.adxRangeUtils.RangeByAddressLocal(this.edResultRange.Text);
                    // Only the range typed or picked is passed here; the picker handler has
                    // already reduced it to its top-left cell.
                    this.ActionProcess.resultTopLeftCell = src;
                }
                finally
                {
                    src = null;
                    adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
                }

                // Builds the flag set from the checked boxes. For example, First name and Suffix
                // checked gives FirstName | Suffix; nothing checked leaves None.
                var nameParts = NamePartValues.None;
                foreach (KeyValuePair<NamePartValues, DevExpress.XtraEditors.CheckEdit> item in this.arrNamePartCheckBox)
                    if (item.Value.Checked)
                        nameParts |= item.Key;

                // Options are updated in memory before the None check, but Save is reached only
                // after every validation has passed.
                this.Options.NameParts = nameParts;
                this.Options.ColumnHasHeader = this.cbColumnHasHeader.Checked;

                if (nameParts == NamePartValues.None)
                    throw new EAdxExcelAddinWarning("At least one column must be selected.", this.cbInsertFirstName);

                // Checked against the current settings, so it runs after Options has been updated.
                this.ActionProcess.ValidateResultRange(this.ActionProcess.resultTopLeftCell);

                this.Options.Save();
                this.ActionProcess.Run();

                // A failed run leaves DialogResult set to Cancel by AfterFinish; that value is
                // kept so Execute shows no success message.
                if (this.DialogResult != DialogResult.Cancel)
                    this.DialogResult = DialogResult.OK;
            }
            catch (EAdxExcelAddinException ex)
            {
                // A warning focuses its control, when it has one, and shows the message. A utils
                // exception with error code 3 shows a generic invalid-range message. Any other
                // add-in exception is rethrown.
                if (ex is EAdxExcelAddinWarning)
                {
                    var warning = ex as EAdxExcelAddinWarning;
                    if (warning.Control != null)
                        this.ActiveControl = warning.Control;

                    MessageBoxHtml.Show(
                        ex.Message,
                        "Split Names for Microsoft Excel",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else if ((ex is EAdxExcelUtilsException) && ((ex as EAdxExcelUtilsException).ErrorCode == 3))
                    MessageBoxHtml.Show(
                        "Please select the valid range.",
                        "Split Names for Microsoft Excel",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                    throw;
            }
        }

        /// <summary>
        /// Computes where the input box should appear, in points relative to the Excel desk window,
        /// just below the given control. If the desk window is not found, R keeps the zeros it was
        /// passed in with.
        /// </summary>
        private void CalcPosition(Control Ctrl, ref adxWindows.RECT R)
        {
            R.Left = 0;
            R.Right = 0;

            PointF ScaleFactor = new PointF(1, 1);
            IntPtr hwnd = IntPtr.Zero;
            hwnd = adxWindows.FindWindowEx(adxExcelUtils.Application.MainWindowHandle, IntPtr.Zero, "XLDESK", IntPtr.Zero);
            if (hwnd != IntPtr.Zero)
                adxWindows.GetWindowRect(hwnd, out R);

            Graphics G = Ctrl.CreateGraphics();
            try
            {
                // Dividing pixels per inch by 72 gives pixels per point, because a point is 1/72
                // inch. At 96 DPI the factor is about 1.333.
                ScaleFactor.X = G.DpiX / 72;
                ScaleFactor.Y = G.DpiY / 72;
            }
            finally
            {
                G.Dispose();
            }

            adxWindows.RECT tmp = new adxWindows.RECT();
            adxWindows.GetWindowRect(Ctrl.Handle, out tmp);

            // Example at 96 DPI: control left 400 and desk left 100 give 300 / 1.333, which
            // truncates to 225. Control bottom 500 and desk top 200 give (300 + 5) / 1.333, which
            // truncates to 228.
            R.Left = (int)Math.Truncate((tmp.Left - R.Left) / ScaleFactor.X);
            R.Top = (int)Math.Truncate((tmp.Bottom - R.Top + 5) / ScaleFactor.Y);
        }

        private bool ShowRangeSelectDialog(
            ref string ARangeAddress,
            Control AUnderControl,
            string AMessageText,
            bool AExternalAddress,
            bool ASelectCurrentRegion)
        {
            // Returns false only when the user cancels the input box. ARangeAddress is updated in
            // place when a range is picked.
            bool Result = true;

            Excel.XlReferenceStyle AReferenceStyle = XL.adxExcelUtils.Application.ReferenceStyle;

            // An empty source field is first filled from the expanded current selection. Any
            // failure while doing this is reported as a protected-sheet warning, with menu
            // directions that depend on the Excel version.
            if (ASelectCurrentRegion && String.IsNullOrEmpty(ARangeAddress))
            {
                try
                {
                    ARangeAddress = this.AutoExpandFirstColumnRange(
                        XL.adxExcelUtils.Application.Selection as Excel.Range).get_AddressLocal(
                            true,
                            true,
                            AReferenceStyle,
                            false,
                            System.Type.Missing);
                }
                catch
                {
                    throw new EAdxExcelAddinWarning(
                        (int) XL.adxExcelUtils.Application.appVersion >= 12
                        ? "You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to\nReview tab -> Changes group -> Unprotect Sheet button.\nYou may be prompted for a password."
                        : "You can not use the Split Names on a protected sheet!\n\nTo unprotect the sheet go to Tools -> Protection -> Unprotect Sheet.\nYou may be prompted for a password.");
                }
            }

            adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlDefault;

            adxWindows.RECT AControlBounds = new adxWindows.RECT();
            CalcPosition(AUnderControl, ref AControlBounds);

            // Focus is saved here so it can be restored to the edit box after the input box
            // closes.
            IntPtr OldFocus = adxWindows.GetFocus();
            Timer hideFormTimer = null;
            object selRange = null;

            try
            {
                // Polls every 50 ms. SynchronizingObject makes Elapsed run on this form's UI
                // thread, so the handler can change Visible safely.
                hideFormTimer = new Timer(50);
                hideFormTimer.Elapsed += this.hideFormTimer_Elapsed;
                hideFormTimer.SynchronizingObject = this;
                hideFormTimer.Start();
                // Type 8 makes the input box return a Range when the user picks cells, or the
                // Boolean false when the user cancels.
                selRange = adxExcelUtils.Application.InputBox(
                    AMessageText,
                    "Split Names for Microsoft Excel",
                    ARangeAddress,
                    AControlBounds.Left,
                    AControlBounds.Top,
                    System.Type.Missing,
                    System.Type.Missing,
                    8);
            }
            finally
            {
                if (hideFormTimer != null)
                    hideFormTimer.Dispose();

                // Always shows the form again, returns focus, disables the Excel main window so
                // input stays with this modal dialog, and sets the cursor back.
                this.Visible = true;
                adxWindows.SetFocus(OldFocus);
                adxWindows.EnableWindow(XL.adxExcelUtils.Application.MainWindowHandle, false);
                adxExcelUtils.Application.Cursor = Excel.XlMousePointer.xlNorthwestArrow;
            }

            // A picked range becomes its local absolute address, external only when requested. A
            // range with zero rows and zero columns clears the address.
            if (selRange is Excel.Range)
            {
                var range = selRange as Excel.Range;
                if (range != null)
                {
                    try
                    {
                        if ((range.Rows.Count == 0) && (range.Columns.Count == 0))
                        {
                            ARangeAddress = "";
                        }
                        else
                        {
                            ARangeAddress = range.get_AddressLocal(
                                true, true, AReferenceStyle, AExternalAddress, System.Type.Missing);
                        }
                    }
                    finally
                    {
                        adxUtils.ReleaseComObject(range);
                    }
                }
            }
            else if ((selRange is bool) && !(bool)selRange)
            {
                // The user cancelled. ARangeAddress keeps the value it had on entry.
                Result = false;
            }
            else
            {
                // Any return value other than a Range or false is reported as an error.
                throw new EAdxExcelAddinException("Application.InputBox has returned value of unexpected type.");
            }

            return Result;
        }

        /// <summary>
        /// Hides the form once the active window's class matches the fixed name, so the form does
        /// not cover the sheet during the pick. The timer stops itself first so the form is hidden
        /// only once.
        /// </summary>
        private void hideFormTimer_Elapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (String.Equals(
                adxWindows.GetClassName(adxWindows.GetActiveWindow()),
                "bosa_sdm_XL9",
                StringComparison.InvariantCultureIgnoreCase))
            {
                (sender as Timer).Stop();
                this.Visible = false;
            }
        }

        /// <summary>
        /// Narrows a range to the used data of its first column. A range inside a table uses the
        /// table's data body, or the range's top-left cell if the table has no rows. Any other
        /// range is expanded by ExpandRange and falls back to the range itself.
        /// </summary>
        private Excel.Range AutoExpandFirstColumnRange(Excel.Range ARange)
        {
            Excel.Range Result = null;

            if (XL.adxRangeUtils.HasListObject(ARange))
            {
                object lo = XL.adxRangeUtils.GetListObject(ARange);
                if (adxListObjectUtils.GetListRowsCount(lo) > 0)
                    Result = adxListObjectUtils.Get_DataBodyRange(lo);
                else
                    Result = ARange.Cells[1, 1] as Excel.Range;
            }
            else
            {
                Result = XL.adxRangeUtils.ExpandRange(ARange);
                if (Result == null)
                    Result = ARange;
            }

            if (Result != null)
            {
                // Example: a selection of B3:C5 inside a table spanning A1:D10 with rows gives the
                // data body, which is intersected with column B and then trimmed to its used data
                // cells.
                Result = XL.adxExcelUtils.Application.Intersect(Result, ((ARange.Columns[1, System.Type.Missing] as Excel.Range).EntireColumn));
                Result = XL.adxRangeUtils.GetUsedDataRange(Result);
            }
            else
            {
                // Reached only when ExpandRange returned null and ARange was null as well.
                Result = ARange.Columns[1, System.Type.Missing] as Excel.Range;
            }

            return Result;
        }

        /// <summary>
        /// Puts an address into the source field, as a pick in the sheet does.
        /// </summary>
        internal void SetRangeText(string address)
        {
            // The text is stored as given; it is resolved to a range only when Run calls
            // ProcessData.
            this.edSourceRange.Text = address;
        }

        /// <summary>
        /// Normalises a picked source to its first data column, selects it and shows its address.
        /// </summary>
        internal void ExpandAndSelectColumn(Excel.Range range)
        {
            range = this.AutoExpandFirstColumnRange(range);
            XL.adxRangeUtils.RangeSelect(range);
            // Written in the same form the constructor uses, absolute and local with no workbook
            // or sheet prefix, so both paths produce matching text.
            this.edSourceRange.Text = range.get_AddressLocal(
                true,
                true,
                adxExcelUtils.Application.ReferenceStyle,
                false,
                System.Type.Missing);
        }

        /// <summary>
        /// Shared F4 and button handler for both range boxes. The source box is auto-expanded to a
        /// data column; the destination box keeps only the top-left cell and stores an external
        /// address that includes the sheet.
        /// </summary>
        private void edSourceRange_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            var edit = sender as DevExpress.XtraEditors.ButtonEdit;
            string AddressLocal = string.Empty;
            string Text = string.Empty;
            bool ExtAddress = false;
            bool ExpandRange = true;

            AddressLocal = edit.Text;

            if (edit == this.edSourceRange)
            {
                Text = "Select a source column with original names.";
                ExtAddress = false;
                ExpandRange = true;
            }
            else if (edit == this.edResultRange)
            {
                Text = "Select a top left cell for the resulting table.";
                // The destination may lie on another sheet, so its address carries the workbook
                // and sheet prefix.
                ExtAddress = true;
                ExpandRange = false;
            }

            Excel.Range range = null;
            try
            {
                if (this.ShowRangeSelectDialog(ref AddressLocal, edit, Text, ExtAddress, ExpandRange))
                {
                    if (edit == this.edSourceRange)
                    {
                        // The picked address is re-read and expanded, so a single cell inside a
                        // data block becomes that block's first column.
                        range = XL.adxRangeUtils.RangeByAddressLocal(AddressLocal);
                        range = this.AutoExpandFirstColumnRange(range);

                        XL.adxRangeUtils.RangeSelect(range);

                        edit.Text = range.get_AddressLocal(
                            true,
                            true,
                            adxExcelUtils.Application.ReferenceStyle,
                            ExtAddress,
                            System.Type.Missing);

                    }
                    else if (edit == this.edResultRange)
                    {
                        range = XL.adxRangeUtils.RangeByAddressLocal(AddressLocal);
                        // Example: picking D5:F9 stores only D5, the top-left cell of the results.
                        range = range.Cells[1, 1] as Excel.Range;

                        edit.Text = range.get_AddressLocal(
                            true,
                            true,
                            adxExcelUtils.Application.ReferenceStyle,
                            ExtAddress,
                            System.Type.Missing);
                    }

                    // Selecting all of the text lets the user overwrite the new address right
                    // away.
                    edit.SelectAll();
                }
            }
            catch (EAdxExcelAddinException xException)
            {
                // Same handling as in ProcessData, except that no control is focused.
                if (xException is EAdxExcelAddinWarning)
                {
                    MessageBoxHtml.Show(
                        xException.Message,
                        "Split Names for Microsoft Excel",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else if ((xException is EAdxExcelUtilsException) && ((xException as EAdxExcelUtilsException).ErrorCode == 3))
                    MessageBoxHtml.Show(
                        "Please select the valid range.",
                        "Split Names for Microsoft Excel",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                    throw;
            }
            finally
            {
                // The finally block releases the last range reference on every path, including
                // cancel and errors.
                adxUtils.ReleaseComObject(range);
                range = null;
            }
        }

        private void ActionProcess_ProcessRows(ActionProcess Sender)
        {
        }
        /// <summary>
        /// DoEvents processes pending messages first, then the cursor is reset. On success,
        /// DialogResult OK closes the modal form. On failure, the Stop button goes back to Close
        /// with Cancel as its result, and DialogResult Cancel also closes the form.
        /// </summary>
        private void ActionProcess_AfterFinish(ActionProcess Sender, bool Success)
        {
            Application.DoEvents();
            this.Cursor = Cursors.Default;

            if (Success)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.dialogTemplate.ButtonCancel.Text = "&Close";
                this.dialogTemplate.ButtonCancel.DialogResult = DialogResult.Cancel;
                CancelButton = this.dialogTemplate.ButtonCancel;

                // Detaches the Stop handler that BeforeStart attached, so later clicks no longer
                // interrupt the process.
                this.dialogTemplate.ButtonCancel.Click -= this.btnClose_Click;
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Switches the form into running mode: wait cursor, key preview off, progress bar shown,
        /// Run disabled, and the Close button turned into Stop.
        /// </summary>
        private void ActionProcess_BeforeStart(ActionProcess Sender)
        {
            Application.DoEvents();
            this.Cursor = Cursors.WaitCursor;
            this.KeyPreview = false;

            // Search control
            this.pbSearch.Visible = true;

            // CancelButton
            this.dialogTemplate.ButtonCancel.Text = "Stop";
            // Setting DialogResult to None keeps a Stop click from closing the form; the click
            // only interrupts the process through btnClose_Click.
            dialogTemplate.ButtonCancel.DialogResult = DialogResult.None;
            CancelButton = this.dialogTemplate.ButtonCancel;

            // Attached on every start. Only the failure branch of AfterFinish removes it; on
            // success the form closes instead.
            this.dialogTemplate.ButtonCancel.Click += this.btnClose_Click;

            this.dialogTemplate.ButtonOK.Enabled = false;
        }

        /// <summary>
        /// Asks ActionProcess to stop the running process; the form stays open until AfterFinish
        /// runs.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.ActionProcess.InterruptSearch();
        }

        private void dialogTemplate_AdxAboutClick(object sender, EventArgs e)
        {
            using (var info = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
            {
                // Each handler creates its own thread-info object and disposes it when done.
                info.ShowAboutForm(false);
            }
        }

        private void dialogTemplate_AdxOkClick(object sender, EventArgs e)
        {
            this.ProcessData();
        }

        private void dialogTemplate_AdxHelpClick(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        private void dialogTemplate_AdxActivateClick(object sender, EventArgs e)
        {
            using (var info = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
            {
                // When Method2 returns true, the Activate button is hidden for the rest of this
                // dialog's life.
                if (info.Method2("Split Names for Microsoft Excel", Localization.strings.ProductHelpLink, "Excel"))
                {
                    this.dialogTemplate.ShowActivateButton = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
        }

        private void dialogTemplate_AdxLogoClick(object sender, EventArgs e)
        {
            // Opens a fixed web page with the shell's default handler.
            System.Diagnostics.Process.Start("http://www.addins-vendor.example/excel-addins-collection/index.php");
        }

        private void dialogTemplate_AdxSupportClick(object sender, EventArgs e)
        {
            using (var info = new AdxThreadInfo(Consts.GetThreadInfoProperties()))
            {
                // The string from GenerateSupportMail is handed to the shell, which opens it with
                // the associated handler.
                System.Diagnostics.Process.Start(info.GenerateSupportMail("Split Names for Microsoft Excel"));
            }
        }
    }
}
