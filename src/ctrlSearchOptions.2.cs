/*
 * A user control that edits a shared search-options object and a table of column widths kept per
 * result type. Other modules exchange these through three registered actions: one sets the
 * options, widths and reporting flag, one reads them back, and one rebuilds the list of result
 * types. Choosing a result type fills a selected-fields list and an available-fields list. The
 * add, remove and move buttons change those lists, write the selected order back into the options,
 * and rebuild a row-less preview grid whose column widths are stored as the user drags them. The
 * filter editors write date range, day count and page size straight into the options, which must
 * be set before the control loads because the load handler reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using PELDEBEX.ServerCluster.Search;
using DevExpress.XtraEditors;
using PELDEBEX.Library.SearchIndex;
using System.Data;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Search.EventArgs;

namespace PELDEBEX.Client.Search.Main
{
    [ModuleAttribute("Search.Modules.SearchOptions", AllowMultipleInstances = true)]
    public sealed class ctrlSearchOptions : BaseUserControl
    {
        private DevExpress.XtraEditors.LabelControl m_lblFrom;
        private DevExpress.XtraEditors.LabelControl m_lblNumPerPage;
        private DevExpress.XtraEditors.ComboBoxEdit m_cboNumPerPage;
        private DevExpress.XtraEditors.ComboBoxEdit m_cboDateRange;
        private DevExpress.XtraEditors.SpinEdit m_spinEditLastNumberOfDays;
        private DevExpress.XtraEditors.LabelControl m_lblLastNumberOfDays;
        private DevExpress.XtraEditors.LabelControl m_lblFieldsOf;
        private DevExpress.XtraEditors.ComboBoxEdit m_cboType;
        private GridControl m_gridFields;
        private GridView m_gridView;
        private ListBoxControl m_lstAvailableFields;
        private ListBoxControl m_lstSelectedFields;
        private DevExpress.XtraEditors.SimpleButton m_cmdMoveUp;
        private DevExpress.XtraEditors.SimpleButton m_cmdMoveDown;
        private DevExpress.XtraEditors.SimpleButton m_cmdRemove;
        private DevExpress.XtraEditors.SimpleButton m_cmdAdd;
        private DevExpress.XtraEditors.LabelControl m_lblAvailableFields;
        private DevExpress.XtraEditors.LabelControl m_lblSelectedFields;
        private DevExpress.XtraEditors.LabelControl m_lblAdjust;
        private DevExpress.XtraEditors.GroupControl m_grpResultFields;
        private DevExpress.XtraEditors.GroupControl m_grpFilters;
        /// <summary>
        /// Result type whose fields the lists and preview grid show; set by the type combo handler
        /// and used as the key into the options' field lists and into the width table.
        /// </summary>
        private ResultType m_selectedType;
        /// <summary>
        /// Shared options object; the handlers below change its field lists, date range, day count
        /// and page size on this object.
        /// </summary>
        private PELDEBEX.ServerCluster.Search.SearchOptions m_searchOptions;
        /// <summary>
        /// Column widths in pixels, keyed first by result type and then by field name. A stored
        /// width of zero or less counts as unset and is replaced by the column's current width when
        /// a column is built.
        /// </summary>
        private PELDEBEX.Utils.Common.SerializableDictionary<PELDEBEX.ServerCluster.Search.ResultType, PELDEBEX.Utils.Common.SerializableDictionary<string, int>> m_fieldWidths;
        /// <summary>
        /// When true, the load handler offers larger result counts and relabels the page size label
        /// as a maximum.
        /// </summary>
        private bool m_isReporting;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Data source of the preview grid: its columns mirror the selected fields and it never
        /// gets rows, so the grid shows only headers.
        /// </summary>
        private DataTable m_dummyTable = new DataTable();

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call, not during finalization,
            // and only if the designer created one.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lblFrom = new DevExpress.XtraEditors.LabelControl();
            this.m_lblNumPerPage = new DevExpress.XtraEditors.LabelControl();
            this.m_cboNumPerPage = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_cboDateRange = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_spinEditLastNumberOfDays = new DevExpress.XtraEditors.SpinEdit();
            this.m_lblLastNumberOfDays = new DevExpress.XtraEditors.LabelControl();
            this.m_lblFieldsOf = new DevExpress.XtraEditors.LabelControl();
            this.m_cboType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_gridFields = new DevExpress.XtraGrid.GridControl();
            this.m_gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_lstAvailableFields = new DevExpress.XtraEditors.ListBoxControl();
            this.m_lstSelectedFields = new DevExpress.XtraEditors.ListBoxControl();
            this.m_cmdMoveUp = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdMoveDown = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdRemove = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdAdd = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblAvailableFields = new DevExpress.XtraEditors.LabelControl();
            this.m_lblSelectedFields = new DevExpress.XtraEditors.LabelControl();
            this.m_lblAdjust = new DevExpress.XtraEditors.LabelControl();
            this.m_grpResultFields = new DevExpress.XtraEditors.GroupControl();
            this.m_grpFilters = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboNumPerPage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboDateRange.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_spinEditLastNumberOfDays.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstAvailableFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstSelectedFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpResultFields)).BeginInit();
            this.m_grpResultFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpFilters)).BeginInit();
            this.m_grpFilters.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblFrom
            // 
            this.m_lblFrom.Location = new System.Drawing.Point(26, 39);
            this.m_lblFrom.Name = "m_lblFrom";
            this.m_lblFrom.Size = new System.Drawing.Size(68, 13);
            this.m_lblFrom.TabIndex = 0;
            this.m_lblFrom.Text = "Search within:";
            // 
            // m_lblNumPerPage
            // 
            this.m_lblNumPerPage.Location = new System.Drawing.Point(327, 39);
            this.m_lblNumPerPage.Name = "m_lblNumPerPage";
            this.m_lblNumPerPage.Size = new System.Drawing.Size(85, 13);
            this.m_lblNumPerPage.TabIndex = 4;
            this.m_lblNumPerPage.Text = "Results per page:";
            // 
            // m_cboNumPerPage
            // 
            this.m_cboNumPerPage.Location = new System.Drawing.Point(327, 58);
            this.m_cboNumPerPage.Name = "m_cboNumPerPage";
            this.m_cboNumPerPage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboNumPerPage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboNumPerPage.Size = new System.Drawing.Size(107, 20);
            this.m_cboNumPerPage.TabIndex = 5;
            // 
            // m_cboDateRange
            // 
            this.m_cboDateRange.Location = new System.Drawing.Point(26, 58);
            this.m_cboDateRange.Name = "m_cboDateRange";
            this.m_cboDateRange.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboDateRange.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboDateRange.Size = new System.Drawing.Size(132, 20);
            this.m_cboDateRange.TabIndex = 1;
            // 
            // m_spinEditLastNumberOfDays
            // 
            this.m_spinEditLastNumberOfDays.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.m_spinEditLastNumberOfDays.Location = new System.Drawing.Point(192, 58);
            this.m_spinEditLastNumberOfDays.Name = "m_spinEditLastNumberOfDays";
            this.m_spinEditLastNumberOfDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.m_spinEditLastNumberOfDays.Properties.IsFloatValue = false;
            this.m_spinEditLastNumberOfDays.Properties.Mask.EditMask = "N00";
            this.m_spinEditLastNumberOfDays.Size = new System.Drawing.Size(102, 20);
            this.m_spinEditLastNumberOfDays.TabIndex = 3;
            // 
            // m_lblLastNumberOfDays
            // 
            this.m_lblLastNumberOfDays.Location = new System.Drawing.Point(192, 39);
            this.m_lblLastNumberOfDays.Name = "m_lblLastNumberOfDays";
            this.m_lblLastNumberOfDays.Size = new System.Drawing.Size(102, 13);
            this.m_lblLastNumberOfDays.TabIndex = 2;
            this.m_lblLastNumberOfDays.Text = "Last number of days:";
            // 
            // m_lblFieldsOf
            // 
            this.m_lblFieldsOf.Location = new System.Drawing.Point(19, 46);
            this.m_lblFieldsOf.Name = "m_lblFieldsOf";
            this.m_lblFieldsOf.Size = new System.Drawing.Size(124, 13);
            this.m_lblFieldsOf.TabIndex = 0;
            this.m_lblFieldsOf.Text = "Customize result fields of:";
            // 
            // m_cboType
            // 
            this.m_cboType.Location = new System.Drawing.Point(165, 43);
            this.m_cboType.Name = "m_cboType";
            this.m_cboType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboType.Size = new System.Drawing.Size(172, 20);
            this.m_cboType.TabIndex = 1;
            // 
            // m_gridFields
            // 
            this.m_gridFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gridFields.Location = new System.Drawing.Point(19, 383);
            this.m_gridFields.MainView = this.m_gridView;
            this.m_gridFields.Name = "m_gridFields";
            this.m_gridFields.Size = new System.Drawing.Size(698, 42);
            this.m_gridFields.TabIndex = 11;
            this.m_gridFields.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gridView});
            // 
            // m_gridView
            // 
            this.m_gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.m_gridView.GridControl = this.m_gridFields;
            this.m_gridView.Name = "m_gridView";
            this.m_gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.OptionsBehavior.Editable = false;
            this.m_gridView.OptionsBehavior.ReadOnly = true;
            this.m_gridView.OptionsCustomization.AllowColumnMoving = false;
            this.m_gridView.OptionsCustomization.AllowFilter = false;
            this.m_gridView.OptionsCustomization.AllowGroup = false;
            this.m_gridView.OptionsCustomization.AllowQuickHideColumns = false;
            this.m_gridView.OptionsCustomization.AllowSort = false;
            this.m_gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_gridView.OptionsView.ColumnAutoWidth = false;
            this.m_gridView.OptionsView.ShowGroupPanel = false;
            this.m_gridView.OptionsView.ShowIndicator = false;
            this.m_gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.ScrollStyle = DevExpress.XtraGrid.Views.Grid.ScrollStyleFlags.None;
            this.m_gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            this.m_gridView.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            // 
            // m_lstAvailableFields
            // 
            this.m_lstAvailableFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lstAvailableFields.Location = new System.Drawing.Point(19, 101);
            this.m_lstAvailableFields.Name = "m_lstAvailableFields";
            this.m_lstAvailableFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_lstAvailableFields.Size = new System.Drawing.Size(242, 240);
            this.m_lstAvailableFields.TabIndex = 3;
            // 
            // m_lstSelectedFields
            // 
            this.m_lstSelectedFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_lstSelectedFields.Location = new System.Drawing.Point(379, 101);
            this.m_lstSelectedFields.Name = "m_lstSelectedFields";
            this.m_lstSelectedFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_lstSelectedFields.Size = new System.Drawing.Size(242, 240);
            this.m_lstSelectedFields.TabIndex = 7;
            // 
            // m_cmdMoveUp
            // 
            this.m_cmdMoveUp.Location = new System.Drawing.Point(642, 151);
            this.m_cmdMoveUp.Name = "m_cmdMoveUp";
            this.m_cmdMoveUp.Size = new System.Drawing.Size(75, 23);
            this.m_cmdMoveUp.TabIndex = 8;
            this.m_cmdMoveUp.Text = "Move Up";
            // 
            // m_cmdMoveDown
            // 
            this.m_cmdMoveDown.Location = new System.Drawing.Point(642, 180);
            this.m_cmdMoveDown.Name = "m_cmdMoveDown";
            this.m_cmdMoveDown.Size = new System.Drawing.Size(75, 23);
            this.m_cmdMoveDown.TabIndex = 9;
            this.m_cmdMoveDown.Text = "Move Down";
            // 
            // m_cmdRemove
            // 
            this.m_cmdRemove.Location = new System.Drawing.Point(283, 180);
            this.m_cmdRemove.Name = "m_cmdRemove";
            this.m_cmdRemove.Size = new System.Drawing.Size(75, 23);
            this.m_cmdRemove.TabIndex = 5;
            this.m_cmdRemove.Text = "<-";
            // 
            // m_cmdAdd
            // 
            this.m_cmdAdd.Location = new System.Drawing.Point(283, 151);
            this.m_cmdAdd.Name = "m_cmdAdd";
            this.m_cmdAdd.Size = new System.Drawing.Size(75, 23);
            this.m_cmdAdd.TabIndex = 4;
            this.m_cmdAdd.Text = "->";
            // 
            // m_lblAvailableFields
            // 
            this.m_lblAvailableFields.Location = new System.Drawing.Point(19, 82);
            this.m_lblAvailableFields.Name = "m_lblAvailableFields";
            this.m_lblAvailableFields.Size = new System.Drawing.Size(75, 13);
            this.m_lblAvailableFields.TabIndex = 2;
            this.m_lblAvailableFields.Text = "Available fields:";
            // 
            // m_lblSelectedFields
            // 
            this.m_lblSelectedFields.Location = new System.Drawing.Point(379, 82);
            this.m_lblSelectedFields.Name = "m_lblSelectedFields";
            this.m_lblSelectedFields.Size = new System.Drawing.Size(73, 13);
            this.m_lblSelectedFields.TabIndex = 6;
            this.m_lblSelectedFields.Text = "Selected fields:";
            // 
            // m_lblAdjust
            // 
            this.m_lblAdjust.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblAdjust.Location = new System.Drawing.Point(19, 364);
            this.m_lblAdjust.Name = "m_lblAdjust";
            this.m_lblAdjust.Size = new System.Drawing.Size(92, 13);
            this.m_lblAdjust.TabIndex = 10;
            this.m_lblAdjust.Text = "Adjust field widths:";
            // 
            // m_grpResultFields
            // 
            this.m_grpResultFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpResultFields.Controls.Add(this.m_lblFieldsOf);
            this.m_grpResultFields.Controls.Add(this.m_cboType);
            this.m_grpResultFields.Controls.Add(this.m_lblAdjust);
            this.m_grpResultFields.Controls.Add(this.m_gridFields);
            this.m_grpResultFields.Controls.Add(this.m_lblSelectedFields);
            this.m_grpResultFields.Controls.Add(this.m_lstAvailableFields);
            this.m_grpResultFields.Controls.Add(this.m_lblAvailableFields);
            this.m_grpResultFields.Controls.Add(this.m_lstSelectedFields);
            this.m_grpResultFields.Controls.Add(this.m_cmdRemove);
            this.m_grpResultFields.Controls.Add(this.m_cmdMoveUp);
            this.m_grpResultFields.Controls.Add(this.m_cmdAdd);
            this.m_grpResultFields.Controls.Add(this.m_cmdMoveDown);
            this.m_grpResultFields.Location = new System.Drawing.Point(17, 16);
            this.m_grpResultFields.Name = "m_grpResultFields";
            this.m_grpResultFields.Size = new System.Drawing.Size(740, 446);
            this.m_grpResultFields.TabIndex = 0;
            this.m_grpResultFields.Text = "Set Result Fields";
            // 
            // m_grpFilters
            // 
            this.m_grpFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpFilters.Controls.Add(this.m_lblFrom);
            this.m_grpFilters.Controls.Add(this.m_lblNumPerPage);
            this.m_grpFilters.Controls.Add(this.m_lblLastNumberOfDays);
            this.m_grpFilters.Controls.Add(this.m_cboNumPerPage);
            this.m_grpFilters.Controls.Add(this.m_spinEditLastNumberOfDays);
            this.m_grpFilters.Controls.Add(this.m_cboDateRange);
            this.m_grpFilters.Location = new System.Drawing.Point(36, 479);
            this.m_grpFilters.Name = "m_grpFilters";
            this.m_grpFilters.Size = new System.Drawing.Size(698, 99);
            this.m_grpFilters.TabIndex = 1;
            this.m_grpFilters.Text = "Set Filters";
            // 
            // ctrlSearchOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grpFilters);
            this.Controls.Add(this.m_grpResultFields);
            this.Name = "ctrlSearchOptions";
            this.Size = new System.Drawing.Size(775, 594);
            ((System.ComponentModel.ISupportInitialize)(this.m_cboNumPerPage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboDateRange.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_spinEditLastNumberOfDays.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstAvailableFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstSelectedFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpResultFields)).EndInit();
            this.m_grpResultFields.ResumeLayout(false);
            this.m_grpResultFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpFilters)).EndInit();
            this.m_grpFilters.ResumeLayout(false);
            this.m_grpFilters.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public PELDEBEX.ServerCluster.Search.SearchOptions SearchOptions { get => m_searchOptions; set => m_searchOptions = value; }
        public PELDEBEX.Utils.Common.SerializableDictionary<PELDEBEX.ServerCluster.Search.ResultType, PELDEBEX.Utils.Common.SerializableDictionary<string, int>> FieldWidths { get => m_fieldWidths; set => m_fieldWidths = value; }
        public bool IsReporting { get => m_isReporting; set => m_isReporting = value; }

        #region Constructors

        /// <summary>
        /// InitControls needs the controls built by InitializeComponent, and the change events are
        /// hooked only after the combos are filled, so filling them cannot reach the handlers.
        /// </summary>
        public ctrlSearchOptions()
        {
            InitializeComponent();
            InitControls();
            InitEvents();
            RegisterHandlers();
        }

        /// <summary>
        /// The type combo gets every result type except RecentActivity. The date range entries are
        /// added in a fixed order that the date range handler relies on when it enables the day
        /// count spinner.
        /// </summary>
        private void InitControls()
        {
            foreach (ResultType type in Enum.GetValues(typeof(ResultType)))
            {
                if (type == ResultType.RecentActivity) continue;
                m_cboType.Properties.Items.Add(new ResultTypeHelper(type));
            }

            m_cboDateRange.Properties.Items.AddRange(new string[]{
                IndexLib.GetDateRange(DateRange.Today),
                IndexLib.GetDateRange(DateRange.Yesterday),
                IndexLib.GetDateRange(DateRange.ThisWeek),
                IndexLib.GetDateRange(DateRange.LastWeek),
                IndexLib.GetDateRange(DateRange.ThisMonth),
                IndexLib.GetDateRange(DateRange.LastMonth),
                IndexLib.GetDateRange(DateRange.ThisYear),
                IndexLib.GetDateRange(DateRange.Lastyear),
                IndexLib.GetDateRange(DateRange.Second),
                IndexLib.GetDateRange(DateRange.All)});

            m_gridFields.DataSource = m_dummyTable;
        }

        private void InitEvents()
        {
            this.Load += new EventHandler(ctrlSearchOptions_Load);
            m_cboType.SelectedIndexChanged += new EventHandler(m_cboType_SelectedIndexChanged);
            m_lstAvailableFields.SelectedIndexChanged += new EventHandler(m_lstAvailableFields_SelectedIndexChanged);
            m_lstSelectedFields.SelectedIndexChanged += new EventHandler(m_lstSelectedFields_SelectedIndexChanged);
            m_cboDateRange.SelectedIndexChanged += new EventHandler(m_cboDateRange_SelectedIndexChanged);
            m_spinEditLastNumberOfDays.ValueChanged += new EventHandler(m_spinEditLastNumberOfDays_ValueChanged);
            m_cboNumPerPage.SelectedIndexChanged += new EventHandler(m_cboNumPerPage_SelectedIndexChanged);
            m_gridView.ColumnWidthChanged += new DevExpress.XtraGrid.Views.Base.ColumnEventHandler(m_gridView_ColumnWidthChanged);
            m_cmdAdd.Click += new EventHandler(m_cmdAdd_Click);
            m_cmdRemove.Click += new EventHandler(m_cmdRemove_Click);
            m_cmdMoveUp.Click += new EventHandler(m_cmdMoveUp_Click);
            m_cmdMoveDown.Click += new EventHandler(m_cmdMoveDown_Click);
        }

        /// <summary>
        /// The set and get actions exchange options, widths and the reporting flag; the refresh
        /// action rebuilds the type combo from a ResultTypesArgs.
        /// </summary>
        public override void RegisterHandlers()
        {
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_SET, new ActionModuleHandler(OnSetSearchOptions));
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_GET, new ActionModuleHandler(OnGetSearchOptions));
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_REFRESH, new ActionModuleHandler(OnShowResultTypes));
        }

        /// <summary>
        /// The incoming type is used as a bit mask, and each ResultType sharing a bit with it is
        /// listed. For example, a mask combining two types lists both, and a type whose value is
        /// zero is never listed. It returns null because the action has no reply.
        /// </summary>
        private System.EventArgs OnShowResultTypes(string key, object sender, System.EventArgs e)
        {
            ResultTypesArgs args = (ResultTypesArgs)e;
            m_cboType.Properties.Items.Clear();

            foreach (ResultType type in Enum.GetValues(typeof(ResultType)))
            {
                if ((type & args.Type) != 0)
                {
                    m_cboType.Properties.Items.Add(new ResultTypeHelper(type));
                    // Width defaults are created only once per type; a type already in the table
                    // keeps its saved widths.
                    if (!FieldWidths.ContainsKey(type))
                    {
                        FieldWidths.Add(type, new PELDEBEX.Utils.Common.SerializableDictionary<string, int>());
                        List<string> fields = SearchOptions.FieldNames[type];
                        List<FieldNameCaption> fieldCaptions = new List<FieldNameCaption>();

                        foreach (string fieldName in fields)
                        {
                            FieldNameCaption fieldCaption = new FieldNameCaption(type, fieldName, null);
                            fieldCaptions.Add(fieldCaption);
                        }

                        foreach (FieldNameCaption fieldCaption in fieldCaptions)
                        {
                            GridColumn column = m_gridView.Columns.AddField(fieldCaption.Field);
                            column.Caption = fieldCaption.Caption;
                            column.VisibleIndex = m_gridView.VisibleColumns.Count;

                            // A field without an entry first records the column's default width. A
                            // saved width above zero is then applied to the column, while zero or
                            // below is overwritten with the column's width.
                            if (!FieldWidths[type].ContainsKey(fieldCaption.Field))
                                FieldWidths[type].Add(fieldCaption.Field, column.Width);

                            int width = FieldWidths[type][fieldCaption.Field];
                            if (width > 0)
                                column.Width = width;
                            else
                                FieldWidths[type][fieldCaption.Field] = column.Width;
                        }
                    }
                }
            }

            // With an empty mask the combo stays empty and no type is selected; otherwise the
            // first entry is picked so the type combo handler can load its fields.
            if (m_cboType.Properties.Items.Count != 0)
                m_cboType.SelectedIndex = 0;

            return null;
        }

        /// <summary>
        /// Packs the current options, width table and reporting flag into SearchOptionsArgs for the
        /// caller.
        /// </summary>
        private System.EventArgs OnGetSearchOptions(string key, object sender, System.EventArgs e)
        {
            return new SearchOptionsArgs(SearchOptions, FieldWidths, IsReporting);
        }

        /// <summary>
        /// Only the stored references change here; the editors pick up the new values when the load
        /// handler or the type combo handler next runs.
        /// </summary>
        private System.EventArgs OnSetSearchOptions(string key, object sender, System.EventArgs e)
        {
            SearchOptionsArgs args = (SearchOptionsArgs)e;
            SearchOptions = args.Options;
            FieldWidths = args.FieldWidths;
            m_isReporting = args.IsReporting;

            return null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reporting mode labels the combo as a maximum and offers counts up to 30000; otherwise
        /// the page sizes run from 30 to 3000. The editors are then loaded from the options.
        /// </summary>
        void ctrlSearchOptions_Load(object sender, EventArgs e)
        {
            if (!IsReporting)
            {
                m_cboNumPerPage.Properties.Items.AddRange(new object[] { 30, 100, 300, 1000, 3000 });
            }
            else
            {
                m_lblNumPerPage.Text = "Maximum number of results:";
                m_cboNumPerPage.Properties.Items.AddRange(new object[] { 100, 300, 1000, 3000, 10000, 30000 });
            }
            m_cboType.SelectedIndex = 0;
            m_cboDateRange.SelectedItem = IndexLib.GetDateRange(SearchOptions.DateRange);
            m_spinEditLastNumberOfDays.Value = SearchOptions.LastNumberOfDays;
            // PageSize is assigned as an int, the same type as the combo items, so the page size
            // handler's cast back to int holds.
            m_cboNumPerPage.EditValue = SearchOptions.PageSize;
        }

        void m_lstAvailableFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Add is enabled only while at least one available field is selected.
            m_cmdAdd.Enabled = m_lstAvailableFields.SelectedIndices.Count != 0;
        }

        void m_lstSelectedFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_cmdRemove.Enabled = m_lstSelectedFields.SelectedIndices.Count != 0;
            // Each move button needs exactly one selected item that is not already at that end.
            // For example, with three items and index 2 selected, Move Up is enabled and Move Down
            // is not.
            m_cmdMoveUp.Enabled = m_lstSelectedFields.SelectedIndices.Count == 1 && m_lstSelectedFields.SelectedIndices[0] != 0;
            m_cmdMoveDown.Enabled = m_lstSelectedFields.SelectedIndices.Count == 1 && m_lstSelectedFields.SelectedIndices[0] != m_lstSelectedFields.ItemCount - 1;
        }

        /// <summary>
        /// The selection is copied to a list first, because removing items from the list box while
        /// enumerating its own selection would change that collection mid-loop. Added fields go to
        /// the end of the selected list.
        /// </summary>
        private void m_cmdAdd_Click(object sender, EventArgs e)
        {
            List<FieldNameCaption> items = m_lstAvailableFields.SelectedItems.Cast<FieldNameCaption>().ToList();
            foreach (FieldNameCaption item in items)
            {
                m_lstAvailableFields.Items.Remove(item);
                m_lstSelectedFields.Items.Add(item);
            }
            UpdateSelectedFields();
            BindGrid();
        }

        /// <summary>
        /// Removed fields are appended to the end of the available list rather than returned to
        /// their earlier position; the options and grid are then rebuilt from the selected list.
        /// </summary>
        private void m_cmdRemove_Click(object sender, EventArgs e)
        {
            List<FieldNameCaption> items = m_lstSelectedFields.SelectedItems.Cast<FieldNameCaption>().ToList();
            foreach (FieldNameCaption item in items)
            {
                m_lstSelectedFields.Items.Remove(item);
                m_lstAvailableFields.Items.Add(item);
            }
            UpdateSelectedFields();
            BindGrid();
        }

        /// <summary>
        /// Reached only with one selected item that is not at the top. The item is reinserted one
        /// slot earlier and reselected, for example from index 3 to 2, so repeated clicks keep
        /// moving the same field.
        /// </summary>
        private void m_cmdMoveUp_Click(object sender, EventArgs e)
        {
            int index = m_lstSelectedFields.SelectedIndex;
            FieldNameCaption item = (FieldNameCaption)m_lstSelectedFields.SelectedItem;
            m_lstSelectedFields.Items.Remove(item);
            m_lstSelectedFields.Items.Insert(index - 1, item);
            m_lstSelectedFields.SelectedIndex = index - 1;

            UpdateSelectedFields();
            BindGrid();
        }

        /// <summary>
        /// Mirror of Move Up: the item moves one slot later, for example from index 1 to 2, and
        /// stays selected.
        /// </summary>
        private void m_cmdMoveDown_Click(object sender, EventArgs e)
        {
            int index = m_lstSelectedFields.SelectedIndex;
            FieldNameCaption item = (FieldNameCaption)m_lstSelectedFields.SelectedItem;
            m_lstSelectedFields.Items.Remove(item);
            m_lstSelectedFields.Items.Insert(index + 1, item);
            m_lstSelectedFields.SelectedIndex = index + 1;

            UpdateSelectedFields();
            BindGrid();
        }

        /// <summary>
        /// Selected fields come from the options for the chosen type. A name for which
        /// FieldNameCaption yields a null caption is not shown and is removed from the options.
        /// Every IndexLib result field not among the option names becomes available. For example,
        /// with options A and X where X has no caption, only A is listed as selected and X is
        /// deleted from the options.
        /// </summary>
        private void m_cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_selectedType = ((ResultTypeHelper)m_cboType.SelectedItem).Type;

            List<string> selectedFields = SearchOptions.FieldNames[m_selectedType];

            m_lstSelectedFields.Items.Clear();

            IList<string> invalidReferences = new List<string>();

            foreach (string field in selectedFields)
            {
                FieldNameCaption fc = new FieldNameCaption(m_selectedType, field, null);

                if (fc.Caption == null)
                    invalidReferences.Add(field);
                else
                    m_lstSelectedFields.Items.Add(fc);
            }

            // Invalid names are removed only after the loop over the options' names has finished.
            foreach (string field in invalidReferences)
            {
                SearchOptions.FieldNames[m_selectedType].Remove(field);
            }

            m_lstAvailableFields.Items.Clear();
            foreach (string field in IndexLib.GetResultFields(m_selectedType))
            {
                if (!selectedFields.Contains(field))
                {
                    FieldNameCaption fc = new FieldNameCaption(m_selectedType, field, null);
                    m_lstAvailableFields.Items.Add(fc);
                }
            }

            // The refilled list has a new selection, so the move and remove buttons follow it.
            m_lstSelectedFields_SelectedIndexChanged(m_lstSelectedFields, EventArgs.Empty);
            BindGrid();
        }

        /// <summary>
        /// Rewrites the options' field list for the current type in list box order, so the order
        /// shown in the selected list is the order saved. Each list change calls this before
        /// BindGrid.
        /// </summary>
        private void UpdateSelectedFields()
        {
            List<string> fieldNames = SearchOptions.FieldNames[m_selectedType];
            fieldNames.Clear();
            foreach (FieldNameCaption fc in m_lstSelectedFields.Items)
            {
                fieldNames.Add(fc.Field);
            }
        }

        /// <summary>
        /// Rebuilds the preview from the selected list. The dummy table gets one column per field,
        /// grid columns are recreated in the same order, and each column takes its saved width or
        /// records its own width when no positive width is saved.
        /// </summary>
        private void BindGrid()
        {
            m_dummyTable.Rows.Clear();
            m_dummyTable.Columns.Clear();

            foreach (FieldNameCaption fc in m_lstSelectedFields.Items)
            {
                m_dummyTable.Columns.Add(fc.Field);
            }

            m_gridView.Columns.Clear();

            // Creates the width table for a type that has none yet, such as a type never passed
            // through the refresh action.
            if (!FieldWidths.ContainsKey(m_selectedType))
                FieldWidths.Add(m_selectedType, new PELDEBEX.Utils.Common.SerializableDictionary<string, int>());

            foreach (FieldNameCaption fc in m_lstSelectedFields.Items)
            {
                GridColumn column = m_gridView.Columns.AddField(fc.Field);
                column.Caption = fc.Caption;
                column.VisibleIndex = m_gridView.VisibleColumns.Count;

                if (!FieldWidths[m_selectedType].ContainsKey(fc.Field))
                    FieldWidths[m_selectedType].Add(fc.Field, column.Width);

                int width = FieldWidths[m_selectedType][fc.Field];
                if (width > 0)
                    column.Width = width;
                else
                    FieldWidths[m_selectedType][fc.Field] = column.Width;
            }
        }

        /// <summary>
        /// After any resize, the type's width table is rebuilt from the grid's current columns
        /// only. For example, if widths for A, B and C are saved while only A and B are shown, C's
        /// width is dropped.
        /// </summary>
        private void m_gridView_ColumnWidthChanged(object sender, DevExpress.XtraGrid.Views.Base.ColumnEventArgs e)
        {
            FieldWidths[m_selectedType].Clear();
            foreach (GridColumn column in m_gridView.Columns)
                FieldWidths[m_selectedType][column.FieldName] = column.Width;
        }

        private void m_cboDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The day-count spinner and its label are enabled only when the entry before the last
            // (all dates) of the date range list is chosen. This depends on the order in which
            // InitControls adds the entries.
            m_lblLastNumberOfDays.Enabled = m_spinEditLastNumberOfDays.Enabled = m_cboDateRange.SelectedIndex == m_cboDateRange.Properties.Items.Count - 2;

            // IndexLib maps the chosen display string back to a DateRange value for the options.
            SearchOptions.DateRange = IndexLib.GetDateRange((string)m_cboDateRange.SelectedItem);
        }

        void m_spinEditLastNumberOfDays_ValueChanged(object sender, EventArgs e)
        {
            // The spinner disallows fractional values, so the cast to int takes its whole-number
            // value.
            SearchOptions.LastNumberOfDays = (int)m_spinEditLastNumberOfDays.Value;
        }

        void m_cboNumPerPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo items are boxed ints, so EditValue unboxes directly to the page size.
            SearchOptions.PageSize = (int)m_cboNumPerPage.EditValue;
        }
        #endregion
    }
}
