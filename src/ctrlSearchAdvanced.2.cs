/*
 * Edits a list of search conditions as tabs, with one ctrlQuery per tab page, each bound to one
 * Condition object in m_conditions. Other modules read or replace that list through the Get/Set
 * advanced-search actions registered in RegisterHandlers. On Load the tabs are built from whatever
 * list is present, or a fresh list with one default condition set is created. The Add and Delete
 * buttons keep the tabs and the list in step. The page-change handler enables Delete only while a
 * page is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using log4net;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Config;
using PELDEBEX.ServerCluster.Search;

using DevExpress.XtraTab;
using System.Collections;

namespace PELDEBEX.Client.Search.Main
{
	[Module("Search.Modules.AdvancedSearch", AllowMultipleInstances = true)]
    public class ctrlSearchAdvanced : BaseUserControl
	{
        #region private member
        /// <summary>
        /// Delegate used to marshal ChangeUILanguage onto the UI thread.
        /// </summary>
        private delegate void ChangeUILanguageDlg();
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel m_tableLayoutPanel;
        private XtraTabControl m_tabControl;
        private SimpleButton m_cmdDeleteConditionPage;
        private SimpleButton m_cmdAddConditionPage;
        private MemoEdit m_lblTitle;
        /// <summary>
        /// Holds the same Condition objects that are assigned to the pages' ctrlQuery controls, in
        /// tab order. It is null until a Set action is handled or Load runs.
        /// </summary>
        private IList<Condition> m_conditions;
        #endregion
        #region Dispose code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlSearchAdvanced));
            this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_cmdDeleteConditionPage = new DevExpress.XtraEditors.SimpleButton();
            this.m_tabControl = new DevExpress.XtraTab.XtraTabControl();
            this.m_cmdAddConditionPage = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblTitle = new DevExpress.XtraEditors.MemoEdit();
            this.m_tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_tabControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lblTitle.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tableLayoutPanel
            // 
            this.m_tableLayoutPanel.ColumnCount = 2;
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.m_tableLayoutPanel.Controls.Add(this.m_cmdDeleteConditionPage, 1, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_tabControl, 0, 2);
            this.m_tableLayoutPanel.Controls.Add(this.m_cmdAddConditionPage, 0, 1);
            this.m_tableLayoutPanel.Controls.Add(this.m_lblTitle, 0, 0);
            this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            this.m_tableLayoutPanel.RowCount = 3;
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tableLayoutPanel.Size = new System.Drawing.Size(829, 654);
            this.m_tableLayoutPanel.TabIndex = 0;
            // 
            // m_cmdDeleteConditionPage
            // 
            this.m_cmdDeleteConditionPage.Location = new System.Drawing.Point(417, 83);
            this.m_cmdDeleteConditionPage.Name = "m_cmdDeleteConditionPage";
            this.m_cmdDeleteConditionPage.Size = new System.Drawing.Size(120, 23);
            this.m_cmdDeleteConditionPage.TabIndex = 5;
            this.m_cmdDeleteConditionPage.Text = "Delete Condition Page";
            // 
            // m_tabControl
            // 
            this.m_tableLayoutPanel.SetColumnSpan(this.m_tabControl, 2);
            this.m_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabControl.Location = new System.Drawing.Point(3, 123);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.Size = new System.Drawing.Size(823, 528);
            this.m_tabControl.TabIndex = 0;
            // 
            // m_cmdAddConditionPage
            // 
            this.m_cmdAddConditionPage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_cmdAddConditionPage.Location = new System.Drawing.Point(291, 83);
            this.m_cmdAddConditionPage.Name = "m_cmdAddConditionPage";
            this.m_cmdAddConditionPage.Size = new System.Drawing.Size(120, 23);
            this.m_cmdAddConditionPage.TabIndex = 4;
            this.m_cmdAddConditionPage.Text = "Add Condition Page";
            // 
            // m_lblTitle
            // 
            this.m_tableLayoutPanel.SetColumnSpan(this.m_lblTitle, 2);
            this.m_lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblTitle.EditValue = resources.GetString("m_lblTitle.EditValue");
            this.m_lblTitle.Location = new System.Drawing.Point(3, 3);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_lblTitle.Properties.ReadOnly = true;
            this.m_lblTitle.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.m_lblTitle.Size = new System.Drawing.Size(823, 74);
            this.m_lblTitle.TabIndex = 6;
            // 
            // ctrlSearchAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tableLayoutPanel);
            this.Name = "ctrlSearchAdvanced";
            this.ClientSize = new System.Drawing.Size(829, 654);
            this.m_tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_tabControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lblTitle.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Constructor
        public ctrlSearchAdvanced()
        {
            // Designer setup must run first so that the buttons and tab control exist before
            // InitEvents wires their handlers.
            InitializeComponent();
            InitControls();
            InitEvents();
            RegisterHandlers();
        }
        #endregion

        #region Private Methods
        private void InitControls()
        {
        }

        private void InitEvents()
        {
            m_tabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(m_tabControl_SelectedPageChanged);
            m_cmdAddConditionPage.Click += new System.EventHandler(m_cmdAddConditionPage_Click);
            m_cmdDeleteConditionPage.Click += new System.EventHandler(m_cmdDeleteConditionPage_Click);
            Load += new EventHandler(ctrlSearchAdvanced_Load);
        }

        public override void RegisterHandlers()
        {
            // Other modules fetch or replace the condition list through these two action keys.
            AddSupportedAction("Search.Supportedkeys.GetAdvancedSearchCondition", OnGetAdvancedSearchCondition);
            AddSupportedAction("Search.Supportedkeys.SetAdvancedSearchCondition", OnSetAdvancedSearchCondition);
            // Subscribes on the default module rather than on this control, so DisposeModule
            // removes it again.
            ModuleInfoCollection.DefaultModule.AddSupportedEvent("Default.EventKeys.EntityNameChanged", OnEntityNameChanged);
        }

        private System.EventArgs OnGetAdvancedSearchCondition(string key, object sender, System.EventArgs e)
        {
            // Returns the current list wrapped in the args type, which is null if neither Set nor
            // Load has run yet.
            return new AdvancedSearchConditionArgs(m_conditions);
        }

        private System.EventArgs OnSetAdvancedSearchCondition(string key, object sender, System.EventArgs e)
        {
            // The cast throws if e is not an AdvancedSearchConditionArgs.
            AdvancedSearchConditionArgs args = (AdvancedSearchConditionArgs)e;
            // Only the field is replaced and existing pages are not rebuilt here; pages come from
            // this list when Load runs.
            m_conditions = args.Conditions;
            return null;
        }

        private void ctrlSearchAdvanced_Load(object sender, EventArgs e)
        {
            // A null or empty list starts the editor with one default condition page.
            if (m_conditions == null || m_conditions.Count == 0)
            {
                if (m_conditions == null)
                    m_conditions = new List<Condition>();
                // The Add handler appends to m_conditions, which is why the list is created just
                // before this call.
                m_cmdAddConditionPage_Click(null, null);
                // Called directly to set the Delete button's enabled state for the new page.
                m_tabControl_SelectedPageChanged(null, null);
            }
            else
            {
                foreach (Condition condition in m_conditions)
                {
                    XtraTabPage page = new XtraTabPage();
                    // Titles follow position: when two pages already exist, the third condition
                    // gets "Condition Set 3".
                    page.Text = String.Format("Condition Set {0}", m_tabControl.TabPages.Count + 1);
                    ctrlQuery ctrl = new ctrlQuery();
                    ctrl.Condition = condition;
                    ctrl.Dock = DockStyle.Fill;
                    page.Controls.Add(ctrl);
                    m_tabControl.TabPages.Add(page);
                    // Selecting each page in turn leaves the last one selected.
                    m_tabControl.SelectedTabPage = page;
                }
            }

        }

        private void m_cmdAddConditionPage_Click(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            XtraTabPage page = new XtraTabPage();
            page.Text = String.Format("Condition Set {0}", m_tabControl.TabPages.Count + 1);
            ctrlQuery ctrl = new ctrlQuery();
            // The default set is a BODR result that AND-groups two empty leaf conditions.
            Condition condition = new Condition {
                Type = ResultType.BODR,
                IsGroupCondition = true,
                GroupOperator = BinaryOperator.And,
                GroupConditions = new List<Condition> {
                    new Condition{IsGroupCondition = false},
                    new Condition{IsGroupCondition = false}
                }
            };
            // Appended so that the list order matches the tab order.
            m_conditions.Add(condition);
            ctrl.Condition = condition;
            ctrl.Dock = DockStyle.Fill;
            page.Controls.Add(ctrl);
            m_tabControl.TabPages.Add(page);
            m_tabControl.SelectedTabPage = page;
            this.ResumeLayout();
        }

        private void m_cmdDeleteConditionPage_Click(object sender, System.EventArgs e)
        {
            this.SuspendLayout();
            // Relies on the query control being the page's first child, as both Add and Load place
            // it. It is read before the page is removed.
            Condition condition = ((ctrlQuery)m_tabControl.SelectedTabPage.Controls[0]).Condition;
            m_tabControl.TabPages.Remove(m_tabControl.SelectedTabPage);
            // Falls back to the first page, or to null when none remain.
            m_tabControl.SelectedTabPage = m_tabControl.TabPages.Count == 0 ? null : m_tabControl.TabPages[0];
            // Removes the same Condition object so that the list stays in step with the tabs.
            m_conditions.Remove(condition);
            this.ResumeLayout();
        }

        private void m_tabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Delete needs a selected page because its handler reads SelectedTabPage.Controls[0].
            m_cmdDeleteConditionPage.Enabled = m_tabControl.SelectedTabPage != null;
        }

        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            // Marshals to the UI thread when called from another thread; BeginInvoke queues the
            // call without waiting for it.
            if (InvokeRequired)
                BeginInvoke(new ChangeUILanguageDlg(ChangeUILanguage));
            else
                ChangeUILanguage();
        }

        private void ChangeUILanguage()
        {
            if (!Language.LanguageService.Enabled)
                return;
        }

        private System.EventArgs OnEntityNameChanged(string key, object sender, System.EventArgs e)
        {
            return null;
        }

        protected override void DisposeModule()
        {
            // Undoes the subscription made in RegisterHandlers.
            ModuleInfoCollection.DefaultModule.RemoveSupportedEvent("Default.EventKeys.EntityNameChanged", OnEntityNameChanged);
        }

        #endregion
    }
}
