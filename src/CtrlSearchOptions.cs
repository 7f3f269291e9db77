/*
 * A DevExpress WinForms user control that lets the user pick, for each result type, which fields
 * show as result columns, their order and their widths, along with a date range, a day count and a
 * page size. The state lives in a SearchOptions object and a per-result-type width dictionary.
 * Both are replaced through the action handlers or SetOptions, and read back through
 * GetSearchOptions or GetSetOptions. Choosing a result type refills both list boxes from the
 * stored field names, and PopulateFields then rebuilds an empty preview grid whose widths are read
 * from and written back to FieldWidths. Edits write straight into the shared SearchOptions and
 * raise ValueChanged only after the Load handler has finished, and both objects must be set before
 * Load or any result-type selection because the handlers dereference them.
 */
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;
using SearchOptions = PELDEBEX.ServerCluster.Search.SearchOptions;

namespace PELDEBEX.Client.Search.Main
{

    /// <summary>
    /// The Module attribute allows several instances, and each instance keeps its own options
    /// reference, width dictionary and preview table.
    /// </summary>
    [Module("Search.Modules.SearchOptions", AllowMultipleInstances = true)]
    public sealed class CtrlSearchOptions : BaseUserControl
    {
        /// <summary>
        /// Raised after user edits to columns, widths, date range, days or page size, but only once
        /// _isLoaded is true.
        /// </summary>
        public event EventHandler<EventArgs> ValueChanged;

        #region Fields

        /// <summary>
        /// Edited in place by the handlers; FieldNames maps each result type to its ordered list of
        /// visible field names.
        /// </summary>
        private SearchOptions _searchOptions;
        /// <summary>
        /// Chooses which page-size list Load offers, and whether the page-size label is replaced.
        /// </summary>
        private bool _isReporting;
        /// <summary>
        /// Outer key is the result type, inner key the field name, and the value a pixel width; a
        /// stored width of zero or less is replaced by the grid's own width when columns are built.
        /// </summary>
        private SerializableDictionary<ResultType, SerializableDictionary<string, Int32>> _fieldWidths;
        /// <summary>
        /// The result type currently shown; every list, grid and width operation uses it as its
        /// key.
        /// </summary>
        private ResultType _resultType;
        /// <summary>
        /// Bound to the preview grid and never given rows, so only its column set matters.
        /// </summary>
        private readonly DataTable _resultTable;

        /// <summary>
        /// Stays false while Load fills the controls, so that filling raises no ValueChanged.
        /// </summary>
        private bool _isLoaded;

        #endregion

        #region Designer Fields

        private IContainer components = null;
        private TextEdit txtHidden;
        private GroupControl gbSearchOptions;
        private LabelControl lblResultType;
        private ComboBoxEdit comboResultType;
        private LabelControl lblPreview;
        private GridControl _gridControl;
        private GridView gvRecords;
        private LabelControl lblColumns;
        private ListBoxControl lbAvailable;
        private LabelControl lblAvailable;
        private ListBoxControl lbFields;
        private SimpleButton _btnRemove;
        private SimpleButton _btnMoveUp;
        private SimpleButton _btnAdd;
        private SimpleButton _btnMoveDown;
        private GroupControl groupBox2;
        private LabelControl lblDateRange;
        private LabelControl lblPageSize;
        private LabelControl lblDays;
        private ComboBoxEdit comboPageSize;
        private SpinEdit spinDays;
        private ComboBoxEdit comboDateRange;
        private System.Windows.Forms.TableLayoutPanel tableLayoutFields;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelMove;

        #endregion

        #region Constructors

        /// <summary>
        /// The table is created before InitializeContent binds it to the grid, and the designer
        /// controls must exist before any content or handler touches them; handlers attach only
        /// after the combos are filled.
        /// </summary>
        public CtrlSearchOptions()
        {
            _resultTable = new DataTable();

            InitializeComponent();

            InitializeContent();

            InitializeHandlers();

            RegisterHandlers();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns and stores the reference itself, so the change handlers edit whatever object the
        /// caller passed in.
        /// </summary>
        public SearchOptions SearchOptions
        {
            get { return _searchOptions; }
            set { _searchOptions = value; }
        }

        public bool IsReporting
        {
            get { return _isReporting; }
            set { _isReporting = value; }
        }

        /// <summary>
        /// Shared by reference as well, and GetSearchOptions hands out this same dictionary.
        /// </summary>
        public SerializableDictionary<ResultType, SerializableDictionary<string, Int32>> FieldWidths
        {
            get { return _fieldWidths; }
            set { _fieldWidths = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches from LanguageService.LanguageChanged, which InitializeHandlers subscribed to,
        /// so a later language change does not reach a disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            #region Translation Event

            if (disposing)
            {
                LanguageService.LanguageChanged -= LanguageChanged;
                components?.Dispose();
            }

            #endregion
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// LAST_NUMBER_OF_DAYS must stay the last date-range item, because
        /// ComboDateRangeSelectedIndexChanged enables the day spinner only for the last index.
        /// </summary>
        private void InitializeContent()
        {
            gvRecords.OptionsLayout.StoreDataSettings = false;

            foreach (ResultType m in Enum.GetValues(typeof(ResultType)))
            {
                // PICKUPNUMBER is never offered here, though UpdateFieldNames may add it later if
                // the mask it receives includes it.
                if (m == ResultType.PICKUPNUMBER) continue;

                comboResultType.Properties.Items.Add(new SearchTypeItem(m));
            }

            comboDateRange.Properties.Items.AddRange(new object[]
            {
                IndexLib.GetDateRange(DateRange.TODAY),
                IndexLib.GetDateRange(DateRange.THIS_WEEK),
                IndexLib.GetDateRange(DateRange.THIS_MONTH),
                IndexLib.GetDateRange(DateRange.THIS_YEAR),
                IndexLib.GetDateRange(DateRange.LAST_SEVEN_DAYS),
                IndexLib.GetDateRange(DateRange.NEXT_SEVEN_DAYS),
                IndexLib.GetDateRange(DateRange.YESTERDAY),
                IndexLib.GetDateRange(DateRange.PAST_TO_TODAY),
                IndexLib.GetDateRange(DateRange.TODAY_TO_FUTURE),
                IndexLib.GetDateRange(DateRange.LAST_NUMBER_OF_DAYS)
            });


            _gridControl.DataSource = _resultTable;

            // Centres the buttons for the initial panel sizes; later resizes go through the
            // panels' SizeChanged handlers wired in InitializeComponent.
            UpdatePositionControls();

            UpdateTranslation();
        }

        private void InitializeHandlers()
        {
            LanguageService.LanguageChanged += LanguageChanged;
            Load += CtrlSearchOptions_Load;
            comboResultType.SelectedIndexChanged += ComboResultType_SelectedIndexChanged;
            lbAvailable.SelectedIndexChanged += LbAvailableSelectedIndexChanged;
            lbFields.SelectedIndexChanged += LbFieldsSelectedIndexChanged;
            comboDateRange.SelectedIndexChanged += ComboDateRangeSelectedIndexChanged;
            spinDays.ValueChanged += SpinDaysValueChanged;
            comboPageSize.SelectedIndexChanged += ComboPageSizeSelectedIndexChanged;
            gvRecords.ColumnWidthChanged += GvRecordsColumnWidthChanged;
            _btnRemove.Click += BtnRemove_Click;
            _btnAdd.Click += BtnAdd_Click;
            _btnMoveDown.Click += BtnMoveDown_Click;
            _btnMoveUp.Click += BtnMoveUp_Click;
        }

        /// <summary>
        /// SET replaces the stored options, GET returns them, and REFRESH rebuilds the result-type
        /// list for a given mask.
        /// </summary>
        public override void RegisterHandlers()
        {
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_SET, SetSearchOptions);
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_GET, GetSearchOptions);
            AddSupportedAction(ActionID.ACTION_SEARCH_OPTIONS_REFRESH, UpdateFieldNames);
        }

        /// <summary>
        /// ea.Type acts as a bit mask, and only ResultType values sharing a bit with it are
        /// offered. Types without a width entry get one from SearchConfig, plus grid columns for
        /// their field list. Selecting index 0 at the end goes through
        /// ComboResultType_SelectedIndexChanged, which rebuilds the lists and grid for that type.
        /// </summary>
        private EventArgs UpdateFieldNames(string a, object s, EventArgs e)
        {
            var ea = (ResultTypesArgs)e;

            comboResultType.Properties.Items.Clear();

            foreach (ResultType m in Enum.GetValues(typeof(ResultType)))
            {
                // A ResultType whose value is zero never passes this test; a mask holding two
                // flags offers exactly the types that carry either flag.
                if ((m & ea.Type) == 0) continue;

                comboResultType.Properties.Items.Add(new SearchTypeItem(m));

                // Types that already have widths keep them, and no grid columns are added for them
                // in this pass.
                if (FieldWidths.ContainsKey(m)) continue;

                if (!SearchConfig.FieldWidths.TryGetValue(m, out var widths)) widths = new SerializableDictionary<string, int>();
                FieldWidths.Add(m, widths.Clone());

                // This fallback list is used only for building columns here and is not stored into
                // SearchOptions, unlike the fallback in ComboResultType_SelectedIndexChanged.
                if (!SearchOptions.FieldNames.TryGetValue(m, out var columns)) columns = new List<string>(SearchConfig.SearchOptions.FieldNames[m]);
                var fieldNameCaptions = new List<FieldNameCaption>();
                foreach (var column in columns)
                {
                    var fieldNameCaption = new FieldNameCaption(m, column);
                    fieldNameCaptions.Add(fieldNameCaption);
                }

                foreach (var fieldNameCaption in fieldNameCaptions)
                {
                    var col = gvRecords.Columns.AddField(fieldNameCaption.Field);
                    col.Caption = fieldNameCaption.Caption;
                    // Using the current visible count as the index appends each column, so the
                    // grid follows the list order.
                    col.VisibleIndex = gvRecords.VisibleColumns.Count;

                    // A missing entry records the grid's default width. A stored 120 is then
                    // applied to the column, while a stored 0 leaves the default in place and
                    // writes that default back.
                    if (!FieldWidths[m].ContainsKey(fieldNameCaption.Field))
                        FieldWidths[m].Add(fieldNameCaption.Field, col.Width);

                    var width = FieldWidths[m][fieldNameCaption.Field];
                    if (width > 0) col.Width = width;
                    else FieldWidths[m][fieldNameCaption.Field] = col.Width;
                }
            }

            if (comboResultType.Properties.Items.Count > 0) comboResultType.SelectedIndex = 0;

            return null;
        }

        #region Helper Methods

        #region Get Set options

        /// <summary>
        /// Wraps the current options, widths and reporting flag for the action caller.
        /// </summary>
        private EventArgs GetSearchOptions(string a, object s, EventArgs e)
        {
            return new SearchOptionsArgs(SearchOptions, FieldWidths, IsReporting);
        }

        /// <summary>
        /// Only the stored values change; the lists, grid and combos show them at the next Load or
        /// result-type selection.
        /// </summary>
        private EventArgs SetSearchOptions(string a, object s, EventArgs e)
        {
            var ea = (SearchOptionsArgs)e;

            SetOptions(ea.Options, ea.FieldWidths, ea.IsReporting);

            return EventArgs.Empty;
        }

        private void SetOptions(SearchOptions options, SerializableDictionary<ResultType, SerializableDictionary<string, int>> dictionary, bool isReporting)
        {
            SearchOptions = options;
            FieldWidths = dictionary;
            IsReporting = isReporting;
        }

        /// <summary>
        /// Set UI options by external parameter
        /// </summary>
        public void SetOptions(SearchOption searchOption, SearchLayout searchLayout, bool isReporting = false)
        {
            // Converts the external option and layout objects to the internal forms before storing
            // them.
            var options = searchOption.ToSearchOptions();
            var fieldWidths = searchLayout.ToFieldWidths();

            SetOptions(options, fieldWidths, isReporting);
        }

        public (SearchOption searchOption, SearchLayout searchLayout) GetSetOptions()
        {
            // The reverse conversion, taken from whatever the user has edited so far.
            var searchOption = SearchOptions.ToSearchOption();
            var searchLayout = FieldWidths.ToSearchLayout();

            return (searchOption, searchLayout);
        }

        #endregion

        /// <summary>
        /// The event may arrive off the UI thread; BeginInvoke posts the update to the control's
        /// thread without blocking the caller.
        /// </summary>
        private void LanguageChanged(object cmp, string result)
        {
            if (InvokeRequired) BeginInvoke(new Action(UpdateTranslation));
            else UpdateTranslation();
        }

        /// <summary>
        /// The add and remove buttons keep their designer glyph text. In reporting mode Load
        /// replaces the page-size label, and any later call here sets it back to the
        /// records-per-page text.
        /// </summary>
        private void UpdateTranslation()
        {
            gbSearchOptions.Text = LanguageService.GetString(TranslateId.SEARCH_OPTIONS);
            lblResultType.Text = LanguageService.GetString(TranslateId.RESULT_TYPES);

            lblAvailable.Text = LanguageService.GetString(TranslateId.INCLUDED_FIELDS);
            lblColumns.Text = LanguageService.GetString(TranslateId.DISPLAY_COLUMNS);
            lblPreview.Text = LanguageService.GetString(TranslateId.PREVIEW);

            groupBox2.Text = LanguageService.GetString(TranslateId.OTHER_OPTIONS);

            lblDateRange.Text = LanguageService.GetString(TranslateId.DATE_RANGE);
            lblDays.Text = LanguageService.GetString(TranslateId.NUMBER_OF_DAYS);

            lblPageSize.Text = LanguageService.GetString(TranslateId.RECORD_PER_PAGE);
            _btnMoveDown.Text = LanguageService.GetString(TranslateId.MOVE_DOWN);
            _btnMoveUp.Text = LanguageService.GetString(TranslateId.MOVE_UP);
        }

        /// <summary>
        /// Vertically centres each button pair with a 6 px gap. With a panel height of 235 and 23
        /// px buttons, (235-23-23-6)/2 = 91 by integer division, so Add sits at y 91 and Remove at
        /// 91+23+6 = 120.
        /// </summary>
        private void UpdatePositionControls()
        {
            var size = panelLeft.Size;
            _btnAdd.Location = new System.Drawing.Point(_btnAdd.Location.X, (size.Height - _btnAdd.Height - _btnRemove.Height - 6) / 2);
            _btnRemove.Location = new System.Drawing.Point(_btnRemove.Location.X, _btnAdd.Bottom + 6);

            size = panelMove.Size;
            _btnMoveUp.Location = new System.Drawing.Point(_btnMoveUp.Location.X, (size.Height - _btnMoveUp.Height - _btnMoveDown.Height - 6) / 2);
            _btnMoveDown.Location = new System.Drawing.Point(_btnMoveDown.Location.X, _btnMoveUp.Bottom + 6);
        }

        private void PanelLeft_SizeChanged(object sender, System.EventArgs e)
        {
            UpdatePositionControls();
        }

        private void PanelMove_SizeChanged(object sender, System.EventArgs e)
        {
            UpdatePositionControls();
        }

        /// <summary>
        /// Takes the fields IndexLib lists for the type, and appends ClientId for ENTITY only when
        /// the global search flag is set.
        /// </summary>
        private string[] GetAvailableFields(ResultType resultType)
        {
            string[] fields = IndexLib.GetResultFields(resultType);
            var list = fields.ToList();

            if (resultType == ResultType.ENTITY && Global.Global.SearchShowClientIdField)
                list.Add(StringEnum.ClientId);

            return list.ToArray();
        }

        /// <summary>
        /// Requires a selected item, because of the cast. A missing field list is created from the
        /// config defaults and stored in SearchOptions, so later edits through SetFieldName land in
        /// that stored list.
        /// </summary>
        private void ComboResultType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _resultType = ((SearchTypeItem)comboResultType.SelectedItem).Type;

            if (!SearchOptions.FieldNames.TryGetValue(_resultType, out var columns))
            {
                columns = new List<string>(SearchConfig.SearchOptions.FieldNames[_resultType]);
                SearchOptions.FieldNames.Add(_resultType, columns);
            }

            lbFields.Items.Clear();

            var invalidFields = new List<string>();
            foreach (var visCol in columns)
            {
                var field = new FieldNameCaption(_resultType, visCol);

                // A field whose caption is null is left out of the list box and dropped from the
                // options.
                if (field.Caption == null)
                {
                    // Invalid column, remove it
                    invalidFields.Add(visCol);
                    continue;
                }

                lbFields.Items.Add(field);
            }

            // Removal waits until after the loop because columns is the same list as
            // SearchOptions.FieldNames[_resultType], and changing it inside the foreach would
            // throw.
            foreach (var invalidField in invalidFields)
            {
                SearchOptions.FieldNames[_resultType].Remove(invalidField);
            }

            lbAvailable.Items.Clear();
            var fields = GetAvailableFields(_resultType);

            foreach (var field in fields)
            {
                // The available side lists only fields that are not already displayed and that
                // have a caption.
                if (columns.Contains(field)) continue;

                var f = new FieldNameCaption(_resultType, field);

                if (f.Caption == null) continue;
                lbAvailable.Items.Add(f);
            }

            PopulateFields();
            // The refilled list has a new selection, so the move and remove buttons follow it.
            LbFieldsSelectedIndexChanged(lbFields, System.EventArgs.Empty);
        }

        /// <summary>
        /// Rewrites the stored list in place from the list box order, keeping the same list object
        /// that SearchOptions holds.
        /// </summary>
        private void SetFieldName()
        {
            var fields = SearchOptions.FieldNames[_resultType];
            fields.Clear();
            foreach (FieldNameCaption o in lbFields.Items)
            {
                fields.Add(o.Field);
            }
        }

        /// <summary>
        /// Rebuilds the table columns and grid columns from lbFields, using the same width rules as
        /// UpdateFieldNames; the table has no rows, so the preview shows headers only.
        /// </summary>
        private void PopulateFields()
        {
            _resultTable.Rows.Clear();
            _resultTable.Columns.Clear();

            foreach (FieldNameCaption item in lbFields.Items)
            {
                _resultTable.Columns.Add(item.Field);
            }

            gvRecords.Columns.Clear();

            // Makes sure the inner dictionary exists before the loop indexes it.
            if (!FieldWidths.ContainsKey(_resultType))
                FieldWidths.Add(_resultType, new SerializableDictionary<string, int>());

            foreach (FieldNameCaption item in lbFields.Items)
            {
                var col = gvRecords.Columns.AddField(item.Field);
                col.Caption = item.Caption;
                col.VisibleIndex = gvRecords.VisibleColumns.Count;

                if (!FieldWidths[_resultType].ContainsKey(item.Field))
                    FieldWidths[_resultType].Add(item.Field, col.Width);

                var width = FieldWidths[_resultType][item.Field];
                if (width > 0) col.Width = width;
                else FieldWidths[_resultType][item.Field] = col.Width;
            }
        }

        private void GvRecordsColumnWidthChanged(object sender, DevExpress.XtraGrid.Views.Base.ColumnEventArgs e)
        {
            // Clearing first means only columns now in the grid keep widths. If A and B are shown
            // and C was stored earlier, only A and B remain after any resize.
            FieldWidths[_resultType].Clear();
            foreach (GridColumn col in gvRecords.Columns)
                FieldWidths[_resultType][col.FieldName] = col.Width;

            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void LbAvailableSelectedIndexChanged(object sender, System.EventArgs e) => _btnAdd.Enabled = lbAvailable.SelectedIndices.Count > 0;

        /// <summary>
        /// Remove needs at least one selected field, and each move button needs exactly one. With 4
        /// items and index 3 selected, Move down is disabled while Move up stays enabled.
        /// </summary>
        private void LbFieldsSelectedIndexChanged(object sender, System.EventArgs e)
        {
            _btnRemove.Enabled = lbFields.SelectedIndices.Count > 0;
            _btnMoveUp.Enabled = lbFields.SelectedIndices.Count == 1 && lbFields.SelectedIndices[0] != 0;
            _btnMoveDown.Enabled = lbFields.SelectedIndices.Count == 1 && lbFields.SelectedIndices[0] != (lbFields.ItemCount - 1);
        }

        private void BtnRemove_Click(object sender, System.EventArgs e)
        {
            // The selection is copied first because removing items from the list box changes
            // SelectedItems during the loop.
            var items = lbFields.SelectedItems.Cast<FieldNameCaption>().ToList();
            var names = GetAvailableFields(_resultType);

            foreach (var item in items)
            {
                lbFields.Items.Remove(item);
                // A removed field goes back to the available list only if GetAvailableFields still
                // lists it by EqualsInvariant; otherwise it is dropped.
                if (names.Any(x => x.EqualsInvariant(item.Field)))
                    lbAvailable.Items.Add(item);
            }

            // Stores the new order in the options, then rebuilds the preview from the list box.
            SetFieldName();

            PopulateFields();
            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void BtnAdd_Click(object sender, System.EventArgs e)
        {
            var items = lbAvailable.SelectedItems.Cast<FieldNameCaption>().ToList();

            foreach (var item in items)
            {
                lbAvailable.Items.Remove(item);
                lbFields.Items.Add(item);
            }
            SetFieldName();

            PopulateFields();
            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// The enable rule guarantees exactly one selected item that is not the last. With 3 items
        /// and index 1, removal leaves 2 items and inserting at 2 puts it at the end.
        /// </summary>
        private void BtnMoveDown_Click(object sender, System.EventArgs e)
        {
            var index = lbFields.SelectedIndex;

            var item = (FieldNameCaption)lbFields.SelectedItem;
            lbFields.Items.Remove(item);
            lbFields.Items.Insert(index + 1, item);
            // Reselecting the moved item lets repeated clicks keep moving it and refreshes the
            // button states.
            lbFields.SelectedIndex = index + 1;
            SetFieldName();

            PopulateFields();
            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void BtnMoveUp_Click(object sender, System.EventArgs e)
        {
            var index = lbFields.SelectedIndex;

            var item = (FieldNameCaption)lbFields.SelectedItem;
            lbFields.Items.Remove(item);
            // index - 1 is at least 0 because Move up is disabled for the first item.
            lbFields.Items.Insert(index - 1, item);
            lbFields.SelectedIndex = index - 1;
            SetFieldName();

            PopulateFields();
            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void CtrlSearchOptions_Load(object sender, System.EventArgs e)
        {
            // Reset so that the selections made below are not reported as user changes.
            _isLoaded = false;
            if (!IsReporting)
            {
                comboPageSize.Properties.Items.AddRange(new object[] { 30, 100, 300, 1000, 3000 });
            }
            else
            {
                // In reporting mode the page-size label is replaced by the all-records text, and a
                // larger set of sizes is offered.
                var pageSize = LanguageService.GetString(TranslateId.ALL_RECORDS);
                lblPageSize.Text = pageSize;
                comboPageSize.Properties.Items.AddRange(new object[] { 100, 300, 1000, 3000, 10000, 30000 });
            }

            // Needs at least one result type in the combo; the resulting selection change builds
            // the lists and the grid.
            comboResultType.SelectedIndex = 0;
            // IndexLib turns the stored DateRange into the same display string the combo items
            // use, so the item can be matched.
            comboDateRange.SelectedItem = IndexLib.GetDateRange(SearchOptions.DateRange);
            spinDays.Value = SearchOptions.LastNumberOfDays;

            comboPageSize.EditValue = SearchOptions.PageSize;
            _isLoaded = true;
        }

        private void ComboDateRangeSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The last item is LAST_NUMBER_OF_DAYS, per the order in InitializeContent, so only
            // that range enables the day label and spinner.
            lblDays.Enabled = spinDays.Enabled = comboDateRange.SelectedIndex == comboDateRange.Properties.Items.Count - 1;
            SearchOptions.DateRange = IndexLib.GetDateRange((string)comboDateRange.SelectedItem);

            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void SpinDaysValueChanged(object sender, System.EventArgs e)
        {
            // The spinner uses an integer mask, so the decimal value converts to int without a
            // fraction.
            SearchOptions.LastNumberOfDays = (int)spinDays.Value;

            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void ComboPageSizeSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The items are boxed ints, so unboxing EditValue works for any listed size.
            SearchOptions.PageSize = (int)comboPageSize.EditValue;

            if (_isLoaded)
                ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion

        #region Designer

        /// <summary>
        /// The BeginInit and SuspendLayout calls batch the setup, and the matching EndInit and
        /// ResumeLayout calls apply it. The field table has two 50% list columns, a 50 px add and
        /// remove column, and an 80 px move column.
        /// </summary>
        private void InitializeComponent()
        {
            txtHidden = new TextEdit();
            gbSearchOptions = new GroupControl();
            tableLayoutFields = new System.Windows.Forms.TableLayoutPanel();
            lblAvailable = new LabelControl();
            lblColumns = new LabelControl();
            lbAvailable = new ListBoxControl();
            lbFields = new ListBoxControl();
            panelLeft = new System.Windows.Forms.Panel();
            _btnRemove = new SimpleButton();
            _btnAdd = new SimpleButton();
            panelMove = new System.Windows.Forms.Panel();
            _btnMoveUp = new SimpleButton();
            _btnMoveDown = new SimpleButton();
            lblResultType = new LabelControl();
            comboResultType = new ComboBoxEdit();
            lblPreview = new LabelControl();
            _gridControl = new GridControl();
            gvRecords = new GridView();
            groupBox2 = new GroupControl();
            lblDateRange = new LabelControl();
            lblPageSize = new LabelControl();
            lblDays = new LabelControl();
            comboPageSize = new ComboBoxEdit();
            spinDays = new SpinEdit();
            comboDateRange = new ComboBoxEdit();
            ((ISupportInitialize)txtHidden.Properties).BeginInit();
            ((ISupportInitialize)gbSearchOptions).BeginInit();
            gbSearchOptions.SuspendLayout();
            tableLayoutFields.SuspendLayout();
            ((ISupportInitialize)lbAvailable).BeginInit();
            ((ISupportInitialize)lbFields).BeginInit();
            panelLeft.SuspendLayout();
            panelMove.SuspendLayout();
            ((ISupportInitialize)comboResultType.Properties).BeginInit();
            ((ISupportInitialize)_gridControl).BeginInit();
            ((ISupportInitialize)gvRecords).BeginInit();
            ((ISupportInitialize)groupBox2).BeginInit();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)comboPageSize.Properties).BeginInit();
            ((ISupportInitialize)spinDays.Properties).BeginInit();
            ((ISupportInitialize)comboDateRange.Properties).BeginInit();
            SuspendLayout();
            // 
            // txtHidden
            // 
            txtHidden.Location = new System.Drawing.Point(520, 553);
            txtHidden.Name = "txtHidden";
            txtHidden.Size = new System.Drawing.Size(13, 20);
            txtHidden.TabIndex = 25;
            txtHidden.Visible = false;
            // 
            // gbSearchOptions
            // 
            gbSearchOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gbSearchOptions.Controls.Add(comboResultType);
            gbSearchOptions.Controls.Add(tableLayoutFields);
            gbSearchOptions.Controls.Add(lblResultType);
            gbSearchOptions.Controls.Add(lblPreview);
            gbSearchOptions.Controls.Add(_gridControl);
            gbSearchOptions.Location = new System.Drawing.Point(0, 0);
            gbSearchOptions.MinimumSize = new System.Drawing.Size(0, 300);
            gbSearchOptions.Name = "gbSearchOptions";
            gbSearchOptions.Size = new System.Drawing.Size(534, 436);
            gbSearchOptions.TabIndex = 26;
            gbSearchOptions.Text = "Search options";
            // 
            // tableLayoutFields
            // 
            tableLayoutFields.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutFields.ColumnCount = 4;
            tableLayoutFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            tableLayoutFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            tableLayoutFields.Controls.Add(lblAvailable, 0, 0);
            tableLayoutFields.Controls.Add(lblColumns, 2, 0);
            tableLayoutFields.Controls.Add(lbAvailable, 0, 1);
            tableLayoutFields.Controls.Add(lbFields, 2, 1);
            tableLayoutFields.Controls.Add(panelLeft, 1, 1);
            tableLayoutFields.Controls.Add(panelMove, 3, 1);
            tableLayoutFields.Location = new System.Drawing.Point(19, 80);
            tableLayoutFields.MinimumSize = new System.Drawing.Size(0, 100);
            tableLayoutFields.Name = "tableLayoutFields";
            tableLayoutFields.RowCount = 2;
            tableLayoutFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutFields.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutFields.Size = new System.Drawing.Size(510, 261);
            tableLayoutFields.TabIndex = 12;
            // 
            // lblAvailable
            // 
            lblAvailable.Location = new System.Drawing.Point(3, 3);
            lblAvailable.Name = "lblAvailable";
            lblAvailable.Size = new System.Drawing.Size(75, 13);
            lblAvailable.TabIndex = 2;
            lblAvailable.Text = "Available fields";
            // 
            // lblColumns
            // 
            lblColumns.Location = new System.Drawing.Point(243, 3);
            lblColumns.Name = "lblColumns";
            lblColumns.Size = new System.Drawing.Size(73, 13);
            lblColumns.TabIndex = 6;
            lblColumns.Text = "Display columns";
            // 
            // lbAvailable
            // 
            lbAvailable.Cursor = System.Windows.Forms.Cursors.Default;
            lbAvailable.Dock = System.Windows.Forms.DockStyle.Fill;
            lbAvailable.Location = new System.Drawing.Point(3, 23);
            lbAvailable.Name = "lbAvailable";
            lbAvailable.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lbAvailable.Size = new System.Drawing.Size(184, 235);
            lbAvailable.TabIndex = 3;
            // 
            // lbFields
            // 
            lbFields.Cursor = System.Windows.Forms.Cursors.Default;
            lbFields.Dock = System.Windows.Forms.DockStyle.Fill;
            lbFields.Location = new System.Drawing.Point(243, 23);
            lbFields.Name = "lbFields";
            lbFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            lbFields.Size = new System.Drawing.Size(184, 235);
            lbFields.TabIndex = 7;
            // 
            // panelLeft
            // 
            panelLeft.Controls.Add(_btnRemove);
            panelLeft.Controls.Add(_btnAdd);
            panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            panelLeft.Location = new System.Drawing.Point(193, 23);
            panelLeft.Name = "panelLeft";
            panelLeft.Size = new System.Drawing.Size(44, 235);
            panelLeft.TabIndex = 8;
            panelLeft.SizeChanged += PanelLeft_SizeChanged;
            // 
            // _btnRemove
            // 
            _btnRemove.Location = new System.Drawing.Point(3, 32);
            _btnRemove.Name = "_btnRemove";
            _btnRemove.Size = new System.Drawing.Size(34, 23);
            _btnRemove.TabIndex = 5;
            _btnRemove.Text = "<";
            // 
            // _btnAdd
            // 
            _btnAdd.Location = new System.Drawing.Point(3, 3);
            _btnAdd.Name = "_btnAdd";
            _btnAdd.Size = new System.Drawing.Size(34, 23);
            _btnAdd.TabIndex = 4;
            _btnAdd.Text = ">";
            // 
            // panelMove
            // 
            panelMove.Controls.Add(_btnMoveUp);
            panelMove.Controls.Add(_btnMoveDown);
            panelMove.Dock = System.Windows.Forms.DockStyle.Fill;
            panelMove.Location = new System.Drawing.Point(433, 23);
            panelMove.Name = "panelMove";
            panelMove.Size = new System.Drawing.Size(74, 235);
            panelMove.TabIndex = 9;
            panelMove.SizeChanged += PanelMove_SizeChanged;
            // 
            // _btnMoveUp
            // 
            _btnMoveUp.Location = new System.Drawing.Point(3, 3);
            _btnMoveUp.Name = "_btnMoveUp";
            _btnMoveUp.Size = new System.Drawing.Size(64, 23);
            _btnMoveUp.TabIndex = 8;
            _btnMoveUp.Text = "Move up";
            // 
            // _btnMoveDown
            // 
            _btnMoveDown.Location = new System.Drawing.Point(3, 32);
            _btnMoveDown.Name = "_btnMoveDown";
            _btnMoveDown.Size = new System.Drawing.Size(64, 23);
            _btnMoveDown.TabIndex = 9;
            _btnMoveDown.Text = "Move down";
            // 
            // lblResultType
            // 
            lblResultType.Location = new System.Drawing.Point(19, 46);
            lblResultType.Name = "lblResultType";
            lblResultType.Size = new System.Drawing.Size(124, 13);
            lblResultType.TabIndex = 0;
            lblResultType.Text = "Result types:";
            // 
            // comboResultType
            // 
            comboResultType.Location = new System.Drawing.Point(165, 43);
            comboResultType.Name = "comboResultType";
            comboResultType.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            comboResultType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboResultType.Size = new System.Drawing.Size(172, 20);
            comboResultType.TabIndex = 1;
            // 
            // lblPreview
            // 
            lblPreview.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblPreview.Location = new System.Drawing.Point(19, 347);
            lblPreview.Name = "lblPreview";
            lblPreview.Size = new System.Drawing.Size(92, 13);
            lblPreview.TabIndex = 10;
            lblPreview.Text = "Column preview:";
            // 
            // _gridControl
            // 
            _gridControl.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _gridControl.Location = new System.Drawing.Point(19, 366);
            _gridControl.MainView = gvRecords;
            _gridControl.Name = "_gridControl";
            _gridControl.Size = new System.Drawing.Size(492, 53);
            _gridControl.TabIndex = 11;
            _gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gvRecords });
            // 
            // gvRecords
            // 
            gvRecords.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            gvRecords.GridControl = _gridControl;
            gvRecords.Name = "gvRecords";
            gvRecords.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
            gvRecords.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
            gvRecords.OptionsBehavior.Editable = false;
            gvRecords.OptionsBehavior.ReadOnly = true;
            gvRecords.OptionsCustomization.AllowColumnMoving = false;
            gvRecords.OptionsCustomization.AllowFilter = false;
            gvRecords.OptionsCustomization.AllowGroup = false;
            gvRecords.OptionsCustomization.AllowQuickHideColumns = false;
            gvRecords.OptionsCustomization.AllowSort = false;
            gvRecords.OptionsSelection.EnableAppearanceFocusedCell = false;
            gvRecords.OptionsView.ColumnAutoWidth = false;
            gvRecords.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedRow;
            gvRecords.OptionsView.ShowGroupPanel = false;
            gvRecords.OptionsView.ShowIndicator = false;
            gvRecords.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            gvRecords.ScrollStyle = DevExpress.XtraGrid.Views.Grid.ScrollStyleFlags.None;
            gvRecords.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            // 
            // groupBox2
            // 
            groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox2.Controls.Add(lblDateRange);
            groupBox2.Controls.Add(lblPageSize);
            groupBox2.Controls.Add(lblDays);
            groupBox2.Controls.Add(comboPageSize);
            groupBox2.Controls.Add(spinDays);
            groupBox2.Controls.Add(comboDateRange);
            groupBox2.Location = new System.Drawing.Point(0, 458);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(534, 99);
            groupBox2.TabIndex = 27;
            groupBox2.Text = "Other options";
            // 
            // lblDateRange
            // 
            lblDateRange.Location = new System.Drawing.Point(26, 39);
            lblDateRange.Name = "lblDateRange";
            lblDateRange.Size = new System.Drawing.Size(68, 13);
            lblDateRange.TabIndex = 0;
            lblDateRange.Text = "Date range:";
            // 
            // lblPageSize
            // 
            lblPageSize.Location = new System.Drawing.Point(327, 39);
            lblPageSize.Name = "lblPageSize";
            lblPageSize.Size = new System.Drawing.Size(85, 13);
            lblPageSize.TabIndex = 4;
            lblPageSize.Text = "Records per page:";
            // 
            // lblDays
            // 
            lblDays.Location = new System.Drawing.Point(192, 39);
            lblDays.Name = "lblDays";
            lblDays.Size = new System.Drawing.Size(102, 13);
            lblDays.TabIndex = 2;
            lblDays.Text = "Number of days:";
            // 
            // comboPageSize
            // 
            comboPageSize.Location = new System.Drawing.Point(327, 58);
            comboPageSize.Name = "comboPageSize";
            comboPageSize.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            comboPageSize.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboPageSize.Size = new System.Drawing.Size(107, 20);
            comboPageSize.TabIndex = 5;
            // 
            // spinDays
            // 
            spinDays.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinDays.Location = new System.Drawing.Point(192, 58);
            spinDays.Name = "spinDays";
            spinDays.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            spinDays.Properties.IsFloatValue = false;
            spinDays.Properties.Mask.EditMask = "d";
            spinDays.Size = new System.Drawing.Size(102, 20);
            spinDays.TabIndex = 3;
            // 
            // comboDateRange
            // 
            comboDateRange.Location = new System.Drawing.Point(26, 58);
            comboDateRange.Name = "comboDateRange";
            comboDateRange.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            comboDateRange.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            comboDateRange.Size = new System.Drawing.Size(132, 20);
            comboDateRange.TabIndex = 1;
            // 
            // CtrlSearchOptions
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(groupBox2);
            Controls.Add(gbSearchOptions);
            Controls.Add(txtHidden);
            MinimumSize = new System.Drawing.Size(0, 500);
            Name = "CtrlSearchOptions";
            Size = new System.Drawing.Size(534, 573);
            ((ISupportInitialize)txtHidden.Properties).EndInit();
            ((ISupportInitialize)gbSearchOptions).EndInit();
            gbSearchOptions.ResumeLayout(false);
            gbSearchOptions.PerformLayout();
            tableLayoutFields.ResumeLayout(false);
            tableLayoutFields.PerformLayout();
            ((ISupportInitialize)lbAvailable).EndInit();
            ((ISupportInitialize)lbFields).EndInit();
            panelLeft.ResumeLayout(false);
            panelMove.ResumeLayout(false);
            ((ISupportInitialize)comboResultType.Properties).EndInit();
            ((ISupportInitialize)_gridControl).EndInit();
            ((ISupportInitialize)gvRecords).EndInit();
            ((ISupportInitialize)groupBox2).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)comboPageSize.Properties).EndInit();
            ((ISupportInitialize)spinDays.Properties).EndInit();
            ((ISupportInitialize)comboDateRange.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// A combo item pairing a ResultType with its lowercase plural name, which is computed once
        /// in the constructor and returned by ToString as the display text.
        /// </summary>
        private class SearchTypeItem
        {
            private readonly ResultType _type;
            private readonly string _pluralNameLower;

            public ResultType Type
            {
                get { return _type; }
            }

            public string GetPluralNameLower()
            {
                return _pluralNameLower;
            }

            public SearchTypeItem(ResultType type)
            {
                _type = type;
                _pluralNameLower = PELDEBEX.Library.ClientLibrary.Entity.GetResultTypePluralNameLower(type);
            }

            public override string ToString()
            {
                return GetPluralNameLower();
            }
        }
    }
}
