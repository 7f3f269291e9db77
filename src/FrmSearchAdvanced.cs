/*
 * Hosts an advanced-search condition editor and exchanges its condition list through PerformAction
 * calls; the editor is a module created from the module registry. On load it restores the last
 * conditions stored as JSON in the user settings under one fixed key. Search validates the
 * conditions, stores them back, and closes with OK. Save validates them, asks for a name, stores
 * them as a saved search together with the current search options and column widths, and closes
 * with Yes. Errors while reading or writing the user setting are logged and swallowed, so the
 * dialog still opens or still closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Search.Main
{
    public class FrmSearchAdvanced : Form
    {
        private static readonly Microsoft.Extensions.Logging.ILogger _oLogger;
        private static readonly string _strUserSettingKey;
        private readonly IUserSettingDB _userSettingDB;
        private readonly ISavedSearchDB _savedSearchDB;

        /// <summary>
        /// Each get asks the hosted module for its current list, and each set replaces that list.
        /// The module is only assigned in _DoSetupUI, so this property works only after that step.
        /// </summary>
        public IList<Condition> Conditions
        {
            get => ((AdvancedSearchConditionArgs)m_ctrlAdvancedSearch.PerformAction(SearchActions.GetAdvancedSearchCondition, this, null)).Conditions;
            set => m_ctrlAdvancedSearch.PerformAction(SearchActions.SetAdvancedSearchCondition, this, new AdvancedSearchConditionArgs(value));
        }

        private CtrlSearchAdvanced m_ctrlAdvancedSearch;
        private System.ComponentModel.IContainer components;
        private SimpleButton m_btnSearch;
        private SimpleButton m_btnCancel;
        private TableLayoutPanel m_tblManager;
        private DevExpress.XtraEditors.PanelControl m_pnlAdvancedSearch;
        private SimpleButton m_btnSave;
        
        /// <summary>
        /// The order matters. The designer code creates the panel, _DoSetupUI puts the module into
        /// it, and handlers are attached last.
        /// </summary>
        public FrmSearchAdvanced()
        {
            _userSettingDB = ServerProvider.Server.UserSettingDB;
            _savedSearchDB = ServerProvider.Server.SavedSearchDB;
            MyInitializeComponent();
            _DoSetupUI();
            _AttachEvents();
        }

        private void _DoSetupUI()
        {
            SuspendLayout();
            // Preset to Cancel so any close that does not set a result reports Cancel rather than
            // OK or Yes.
            DialogResult = DialogResult.Cancel;
            // The cast throws during construction if the registry entry creates something other
            // than a CtrlSearchAdvanced.
            m_ctrlAdvancedSearch = (CtrlSearchAdvanced)ModuleInfoCollection.InstanceOf()["Search.Modules.AdvancedSearch"].CreateModule();
            m_ctrlAdvancedSearch.Dock = DockStyle.Fill;
            m_pnlAdvancedSearch.Controls.Add(m_ctrlAdvancedSearch);
            _LoadLanguage();
            ResumeLayout();
            PerformLayout();
        }

        private void _AttachEvents()
        {
            LanguageService.LanguageChanged += _OnLanguage_Changed;
            m_btnSave.Click += _OnSave_Click;
            m_btnSearch.Click += _OnSearch_Click;
            m_btnCancel.Click += _OnCancel_Click;
        }

        #region Event Handlers

        private void _OnSave_Click(object sender, System.EventArgs e)
        {
            // The list is read once, and that same instance is both validated and saved.
            IList<Condition> conditions = Conditions;

            if (!_ValidateCondition(conditions))
            {
                return;
            }

            using (FrmSavedSearchName frmSavedName = new FrmSavedSearchName())
            {
                // Cancelling the name dialog leaves this form open with nothing saved.
                if (frmSavedName.ShowDialog(this) == DialogResult.OK)
                {
                    string name = frmSavedName.GetName();

                    SavedSearch savedSearch = new SavedSearch
                    {
                        Name = name,
                        Conditions = conditions,
                        Options = SearchUtils.ToSearchOption(SearchConfig.SearchOptions),
                        Layout = SearchUtils.ToSearchLayout(SearchConfig.FieldWidths),
                        CreatedBy = Global.Global.LoginUserId
                    };

                    _savedSearchDB.Save(savedSearch);

                    // Yes rather than OK lets the caller tell that a saved search was created
                    // rather than a search requested.
                    DialogResult = DialogResult.Yes;

                    Close();
                }
            }
        }

        private void _OnSearch_Click(object sender, System.EventArgs e)
        {
            IList<Condition> conditions = Conditions;

            if (!_ValidateCondition(conditions))
            {
                return;
            }

            // Only persisting the conditions is guarded. A failure here is logged, and the form
            // still closes with OK so the search proceeds.
            try
            {
                string conditionJson = JsonUtils.ToJson(conditions);

                UserSetting setting = new UserSetting
                {
                    UserId = Global.Global.LoginUserId,
                    Key = _strUserSettingKey,
                    Value = conditionJson
                };

                _userSettingDB.SaveOrUpdate(setting);
            }
            catch (Exception exp)
            {
                _oLogger.LogError(exp, "Save user conditions failed");
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void _OnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Runs on Load, after the module has been placed. A missing or blank setting, or a read or
        /// parse error, leaves the new empty list to be pushed into the module.
        /// </summary>
        private void _OnForm_Load(object sender, System.EventArgs e)
        {
            IList<Condition> conditions = new List<Condition>();
            try
            {
                UserSetting setting = _userSettingDB.Get(_strUserSettingKey);

                if (setting != null && !string.IsNullOrWhiteSpace(setting.Value))
                {
                    conditions = JsonUtils.FromJson<List<Condition>>(setting.Value);
                }
            }
            catch (Exception exp)
            {
                _oLogger.LogError(exp, "Getting user conditions failed");
            }
            Conditions = conditions;
        }

        /// <summary>
        /// Walks each root depth-first with an explicit stack, pushing a group's children and
        /// checking only leaves. It stops at the first incomplete leaf with one warning and returns
        /// false. For example, a group holding leaves A then B pops B before A. An empty list, or
        /// groups with no children, pass.
        /// </summary>
        private bool _ValidateCondition(IList<Condition> conditions)
        {
            foreach (Condition rootCondition in conditions)
            {
                Stack<Condition> conditionStack = new Stack<Condition>();
                
                conditionStack.Push(rootCondition);

                while (conditionStack.Count != 0)
                {
                    Condition condition = conditionStack.Pop();

                    if (condition.IsGroupCondition == false)
                    {
                        // An Is leaf needs a field, a value type and a non-empty ValueId. Its
                        // Value is not checked by this branch.
                        if (condition.Operator == RelationalOperator.Is)
                        {
                            if (condition.Field == null || condition.ValueType == ResultType.None || condition.ValueId == Guid.Empty)
                            {
                                PELDEBEXMessageBox.Show(this, "The search condition is not complete.", "Search Advanced",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        
                        // Every other operator needs a Type, a field and a non-null Value.
                        if (condition.Operator != RelationalOperator.Is)
                        {
                            if (condition.Type == ResultType.None || condition.Field == null || condition.Value == null)
                            {
                                PELDEBEXMessageBox.Show(this, "The search condition is not complete.", "Search Advanced",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }

                        // This check runs for leaves of either operator kind. A string Value such
                        // as " " is rejected even though it is non-null.
                        if (condition.Value is string)
                        {
                            var valueStr = (string)condition.Value;

                            if (string.IsNullOrWhiteSpace(valueStr))
                            {
                                PELDEBEXMessageBox.Show(this, "The search condition is not complete.", "Search Advanced",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        foreach (Condition childCondition in condition.GroupConditions)
                        {
                            conditionStack.Push(childCondition);
                        }
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Same marshalling as in the name dialog. The reload is queued onto the UI thread when the
        /// event arrives from another thread.
        /// </summary>
        private void _OnLanguage_Changed(object sender, string languageName)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(_LoadLanguage));
            }
            else
            {
                _LoadLanguage();
            }
        }

        private void _LoadLanguage()
        {
            Text = LanguageService.GetString("$Main.FrmSearchAdvanced.AdvancedSearch");
            m_btnSave.Text = LanguageService.GetString("$Main.FrmSearchAdvanced.SaveSearch");
            m_btnSearch.Text = LanguageService.GetString("$Main.FrmSearchAdvanced.Search");
            m_btnCancel.Text = LanguageService.GetString("$Common.Cancel");
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing lets the service's event drop its reference to this disposed form.
                LanguageService.LanguageChanged -= _OnLanguage_Changed;
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void MyInitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSearchAdvanced));
            m_btnSearch = new SimpleButton();
            m_btnCancel = new SimpleButton();
            m_tblManager = new TableLayoutPanel();
            m_pnlAdvancedSearch = new DevExpress.XtraEditors.PanelControl();
            m_btnSave = new SimpleButton();
            m_tblManager.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(m_pnlAdvancedSearch)).BeginInit();
            SuspendLayout();
            // 
            // m_btnSearch
            // 
            m_btnSearch.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnSearch.Location = new Point(214, 605);
            m_btnSearch.Margin = new Padding(3, 3, 9, 3);
            m_btnSearch.Name = "m_btnSearch";
            m_btnSearch.Size = new Size(121, 30);
            m_btnSearch.TabIndex = 1;
            m_btnSearch.Text = "Search";
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.Location = new Point(354, 605);
            m_btnCancel.Margin = new Padding(9, 3, 3, 3);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new Size(121, 30);
            m_btnCancel.TabIndex = 2;
            m_btnCancel.Text = "Cancel";
            // 
            // m_tblManager
            // 
            m_tblManager.ColumnCount = 3;
            m_tblManager.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            m_tblManager.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            m_tblManager.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            m_tblManager.Controls.Add(m_btnCancel, 1, 1);
            m_tblManager.Controls.Add(m_pnlAdvancedSearch, 0, 0);
            m_tblManager.Controls.Add(m_btnSave, 2, 1);
            m_tblManager.Controls.Add(m_btnSearch, 0, 1);
            m_tblManager.Dock = DockStyle.Fill;

            m_tblManager.Location = new Point(0, 0);
            m_tblManager.Name = "m_tblManager";
            m_tblManager.Padding = new Padding(24, 24, 24, 16);
            m_tblManager.RowCount = 2;
            m_tblManager.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            m_tblManager.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            m_tblManager.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            m_tblManager.Size = new Size(829, 654);
            m_tblManager.TabIndex = 0;
            // 
            // m_pnlAdvancedSearch
            // 
            m_tblManager.SetColumnSpan(m_pnlAdvancedSearch, 3);
            m_pnlAdvancedSearch.Dock = DockStyle.Fill;
            m_pnlAdvancedSearch.Location = new Point(27, 27);
            m_pnlAdvancedSearch.Name = "m_pnlAdvancedSearch";
            m_pnlAdvancedSearch.Size = new Size(775, 558);
            m_pnlAdvancedSearch.TabIndex = 4;
            // 
            // m_btnSave
            // 
            m_btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnSave.Location = new Point(493, 605);
            m_btnSave.Margin = new Padding(3, 3, 9, 3);
            m_btnSave.Name = "m_btnSave";
            m_btnSave.Size = new Size(121, 30);
            m_btnSave.TabIndex = 3;
            m_btnSave.Text = "Save";
            // 
            // FrmSearchAdvanced
            // 
            AcceptButton = m_btnSearch;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new Size(829, 654);
            Controls.Add(m_tblManager);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Name = "FrmSearchAdvanced";
            Text = "Advanced Search";
            Load += _OnForm_Load;
            m_tblManager.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(m_pnlAdvancedSearch)).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Creates the logger for the declaring type and fixes the settings key. That key is shared
        /// by _OnForm_Load, which reads the conditions, and _OnSearch_Click, which writes them.
        /// </summary>
        static FrmSearchAdvanced()
        {
            _oLogger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
            _strUserSettingKey = "Client.Search";
        }
    }
}
