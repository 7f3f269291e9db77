namespace PELDEBEX.Client.Search.Main
{
    partial class ctrlMain
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing)
            {
                PELDEBEX.Client.Framework.ModuleInfoCollection.DefaultModule.RemoveSupportedEvent("Default.EventKeys.EntityNameChanged", new PELDEBEX.Client.Framework.EventModuleHandler(OnEntityNameChanged));
                PELDEBEX.Client.Language.LanguageService.OnLanguageChanged -= new PELDEBEX.Client.Language.LanguageChangedDlg(LanguageService_OnLanguageChanged);

                if ( components != null)
                {
                    components.Dispose();
                }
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
            this.m_gridResults = new DevExpress.XtraGrid.GridControl();
            this.m_gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_cmdView = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdFind = new DevExpress.XtraEditors.SimpleButton();
            this.m_lvwResultTypes = new DevExpress.XtraEditors.ImageListBoxControl();
            this.m_ctrlPageNavigator = new PELDEBEX.Client.Search.Main.CtrlPageNavigator();
            this.m_pnlContent = new DevExpress.XtraEditors.SplitContainerControl();
            this.m_pnlTable = new DevExpress.XtraEditors.PanelControl();
            this.m_splitterControl = new DevExpress.XtraEditors.SplitterControl();
            this.m_pnlViewer = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlControls = new DevExpress.XtraEditors.PanelControl();
            this.m_cmdBulkEmail = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lvwResultTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlContent)).BeginInit();
            this.m_pnlContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlTable)).BeginInit();
            this.m_pnlTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlViewer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlControls)).BeginInit();
            this.m_pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gridResults
            // 
            this.m_gridResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_gridResults.Location = new System.Drawing.Point(0, 0);
            this.m_gridResults.MainView = this.m_gridView;
            this.m_gridResults.Name = "m_gridResults";
            this.m_gridResults.Size = new System.Drawing.Size(661, 223);
            this.m_gridResults.TabIndex = 1;
            this.m_gridResults.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_gridView});
            // 
            // m_gridView
            // 
            this.m_gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.m_gridView.GridControl = this.m_gridResults;
            this.m_gridView.Name = "m_gridView";
            this.m_gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.OptionsBehavior.Editable = false;
            this.m_gridView.OptionsBehavior.ReadOnly = true;
            this.m_gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_gridView.OptionsView.ShowGroupPanel = false;
            this.m_gridView.OptionsView.ShowIndicator = false;
            this.m_gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.m_gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowForFocusedCell;
            // 
            // m_cmdView
            // 
            this.m_cmdView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdView.Image = global::PELDEBEX.Client.Search.Main.Properties.Resources.view_document;
            this.m_cmdView.Location = new System.Drawing.Point(692, 16);
            this.m_cmdView.Name = "m_cmdView";
            this.m_cmdView.Size = new System.Drawing.Size(93, 28);
            this.m_cmdView.TabIndex = 2;
            this.m_cmdView.Text = "View";
            // 
            // m_cmdFind
            // 
            this.m_cmdFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdFind.Image = global::PELDEBEX.Client.Search.Main.Properties.Resources.find;
            this.m_cmdFind.Location = new System.Drawing.Point(791, 16);
            this.m_cmdFind.Name = "m_cmdFind";
            this.m_cmdFind.Size = new System.Drawing.Size(93, 28);
            this.m_cmdFind.TabIndex = 3;
            this.m_cmdFind.Text = "Find";
            // 
            // m_lvwResultTypes
            // 
            this.m_lvwResultTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lvwResultTypes.Location = new System.Drawing.Point(0, 0);
            this.m_lvwResultTypes.Name = "m_lvwResultTypes";
            this.m_lvwResultTypes.Size = new System.Drawing.Size(234, 540);
            this.m_lvwResultTypes.TabIndex = 4;
            // 
            // m_ctrlPageNavigator
            // 
            this.m_ctrlPageNavigator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ctrlPageNavigator.FirstEnabled = true;
            this.m_ctrlPageNavigator.LastEnabled = true;
            this.m_ctrlPageNavigator.Location = new System.Drawing.Point(252, 16);
            this.m_ctrlPageNavigator.Name = "m_ctrlPageNavigator";
            this.m_ctrlPageNavigator.NextEnabled = true;
            this.m_ctrlPageNavigator.NextPageEnabled = true;
            this.m_ctrlPageNavigator.PrevEnabled = true;
            this.m_ctrlPageNavigator.PrevPageEnabled = true;
            this.m_ctrlPageNavigator.Size = new System.Drawing.Size(281, 29);
            this.m_ctrlPageNavigator.TabIndex = 6;
            this.m_ctrlPageNavigator.TextCaption = "";
            // 
            // m_pnlContent
            // 
            this.m_pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlContent.Location = new System.Drawing.Point(0, 0);
            this.m_pnlContent.Name = "m_pnlContent";
            // 
            // m_pnlContent.Panel1
            // 
            this.m_pnlContent.Panel1.Controls.Add(this.m_lvwResultTypes);
            this.m_pnlContent.Panel1.Text = "Panel1";
            // 
            // m_pnlContent.Panel2
            // 
            this.m_pnlContent.Panel2.Controls.Add(this.m_pnlTable);
            this.m_pnlContent.Panel2.Controls.Add(this.m_splitterControl);
            this.m_pnlContent.Panel2.Controls.Add(this.m_pnlViewer);
            this.m_pnlContent.Panel2.Text = "Panel2";
            this.m_pnlContent.Size = new System.Drawing.Size(900, 540);
            this.m_pnlContent.SplitterPosition = 234;
            this.m_pnlContent.TabIndex = 7;
            this.m_pnlContent.Text = "splitContainerControl1";
            // 
            // m_pnlTable
            // 
            this.m_pnlTable.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlTable.Controls.Add(this.m_gridResults);
            this.m_pnlTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlTable.Location = new System.Drawing.Point(0, 0);
            this.m_pnlTable.Name = "m_pnlTable";
            this.m_pnlTable.Size = new System.Drawing.Size(661, 223);
            this.m_pnlTable.TabIndex = 2;
            // 
            // m_splitterControl
            // 
            this.m_splitterControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_splitterControl.Location = new System.Drawing.Point(0, 223);
            this.m_splitterControl.Name = "m_splitterControl";
            this.m_splitterControl.Size = new System.Drawing.Size(661, 5);
            this.m_splitterControl.TabIndex = 4;
            this.m_splitterControl.TabStop = false;
            // 
            // m_pnlViewer
            // 
            this.m_pnlViewer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlViewer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_pnlViewer.Location = new System.Drawing.Point(0, 228);
            this.m_pnlViewer.Name = "m_pnlViewer";
            this.m_pnlViewer.Size = new System.Drawing.Size(661, 312);
            this.m_pnlViewer.TabIndex = 3;
            // 
            // m_pnlControls
            // 
            this.m_pnlControls.Controls.Add(this.m_cmdBulkEmail);
            this.m_pnlControls.Controls.Add(this.m_ctrlPageNavigator);
            this.m_pnlControls.Controls.Add(this.m_cmdView);
            this.m_pnlControls.Controls.Add(this.m_cmdFind);
            this.m_pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_pnlControls.Location = new System.Drawing.Point(0, 540);
            this.m_pnlControls.Name = "m_pnlControls";
            this.m_pnlControls.Size = new System.Drawing.Size(900, 60);
            this.m_pnlControls.TabIndex = 8;
            // 
            // m_cmdBulkEmail
            // 
            this.m_cmdBulkEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cmdBulkEmail.Location = new System.Drawing.Point(593, 16);
            this.m_cmdBulkEmail.Name = "m_cmdBulkEmail";
            this.m_cmdBulkEmail.Size = new System.Drawing.Size(93, 28);
            this.m_cmdBulkEmail.TabIndex = 7;
            this.m_cmdBulkEmail.Text = "Bulk Email";
            // 
            // ctrlMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlContent);
            this.Controls.Add(this.m_pnlControls);
            this.Name = "ctrlMain";
            this.Size = new System.Drawing.Size(900, 600);
            ((System.ComponentModel.ISupportInitialize)(this.m_gridResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lvwResultTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlContent)).EndInit();
            this.m_pnlContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlTable)).EndInit();
            this.m_pnlTable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlViewer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlControls)).EndInit();
            this.m_pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraGrid.GridControl m_gridResults;
        private DevExpress.XtraGrid.Views.Grid.GridView m_gridView;
        private System.Data.DataTable m_resultData = new System.Data.DataTable();
        private DevExpress.XtraEditors.SimpleButton m_cmdView;
        private DevExpress.XtraEditors.SimpleButton m_cmdFind;
        private DevExpress.XtraEditors.ImageListBoxControl m_lvwResultTypes;
        private CtrlPageNavigator m_ctrlPageNavigator;
        private DevExpress.XtraEditors.SplitContainerControl m_pnlContent;
        private DevExpress.XtraEditors.PanelControl m_pnlControls;
        private DevExpress.XtraEditors.PanelControl m_pnlViewer;
        private DevExpress.XtraEditors.PanelControl m_pnlTable;
        private DevExpress.XtraEditors.SplitterControl m_splitterControl;
        private DevExpress.XtraEditors.SimpleButton m_cmdBulkEmail;
    }
}
