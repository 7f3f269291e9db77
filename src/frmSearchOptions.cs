/*
 * Hosts the search-options module inside its panel, fills it from the current search
 * configuration, and saves that configuration when the user clicks the save button. The module is
 * created and loaded in the constructor, so the settings shown are those in SearchConfig at the
 * time the form is built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;

namespace PELDEBEX.Client.Search.Main
{
	public class frmSearchOptions : XtraForm
	{
		#region private member
		private System.ComponentModel.IContainer components = null;
		private IModule m_modSearchOptions;
		private TableLayoutPanel m_tableLayoutPanel;
		private PanelControl m_panelControl;
		private SimpleButton m_cmdOK;
		#endregion

		public frmSearchOptions()
		{
			InitializeComponent();
			InitControls();
			InitEvents();
		}

		#region private methods
		private void InitControls()
		{
			m_modSearchOptions = ModuleInfoCollection.InstanceOf()["Search.Modules.SearchOptions"].CreateModule();
            // Embeds the module's UI in m_panelControl rather than showing it separately.
            m_modSearchOptions.ShowUI(false, m_panelControl);
			// Passes the configured search options and field widths to the module.
			m_modSearchOptions.PerformAction(ActionID.ACTION_SEARCH_OPTIONS_SET, this, new SearchOptionsArgs(Client.Config.SearchConfig.SearchOptions, Client.Config.SearchConfig.FieldWidths, false));
		}

		private void InitEvents()
		{
			m_cmdOK.Click += new System.EventHandler(m_cmdOK_Click);
		}

		private void m_cmdOK_Click(object sender, System.EventArgs e)
		{
			// Persists the configuration held by SearchConfig before closing; closing the form any
			// other way skips this save.
			Client.Config.SearchConfig.instanceOf().SaveConfig();
			Close();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearchOptions));
			this.m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_panelControl = new DevExpress.XtraEditors.PanelControl();
			this.m_cmdOK = new DevExpress.XtraEditors.SimpleButton();
			this.m_tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_panelControl)).BeginInit();
			this.SuspendLayout();
			// 
			// m_tableLayoutPanel
			// 
			this.m_tableLayoutPanel.ColumnCount = 3;
			this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
			this.m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_tableLayoutPanel.Controls.Add(this.m_panelControl, 0, 0);
			this.m_tableLayoutPanel.Controls.Add(this.m_cmdOK, 1, 1);
			this.m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.m_tableLayoutPanel.Name = "m_tableLayoutPanel";
			this.m_tableLayoutPanel.RowCount = 2;
			this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.m_tableLayoutPanel.Size = new System.Drawing.Size(781, 651);
			this.m_tableLayoutPanel.TabIndex = 8;
			// 
			// m_panelControl
			// 
			this.m_tableLayoutPanel.SetColumnSpan(this.m_panelControl, 3);
			this.m_panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panelControl.Location = new System.Drawing.Point(3, 3);
			this.m_panelControl.Name = "m_panelControl";
			this.m_panelControl.Size = new System.Drawing.Size(775, 595);
			this.m_panelControl.TabIndex = 8;
			// 
			// m_cmdOK
			// 
			this.m_cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cmdOK.Location = new System.Drawing.Point(333, 611);
			this.m_cmdOK.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
			this.m_cmdOK.Name = "m_cmdOK";
			this.m_cmdOK.Size = new System.Drawing.Size(114, 30);
			this.m_cmdOK.TabIndex = 6;
			this.m_cmdOK.Text = "&Save && Close";
			// 
			// frmSearchOptions
			// 
			this.AcceptButton = this.m_cmdOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(781, 651);
			this.Controls.Add(this.m_tableLayoutPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmSearchOptions";
			this.Text = "Search Options";
			this.m_tableLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_panelControl)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
