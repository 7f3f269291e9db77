namespace PELDEBEX.Client.Search.Main
{
    partial class ctrlQuery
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
            this.m_pnlQuery = new DevExpress.XtraEditors.XtraScrollableControl();
            this.SuspendLayout();
            // 
            // m_pnlQuery
            // 
            this.m_pnlQuery.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.m_pnlQuery.Appearance.Options.UseBackColor = true;
            this.m_pnlQuery.AutoScrollMargin = new System.Drawing.Size(16, 16);
            this.m_pnlQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlQuery.Location = new System.Drawing.Point(0, 0);
            this.m_pnlQuery.Name = "m_pnlQuery";
            this.m_pnlQuery.Size = new System.Drawing.Size(706, 471);
            this.m_pnlQuery.TabIndex = 0;
            // 
            // ctrlQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlQuery);
            this.Name = "ctrlQuery";
            this.Size = new System.Drawing.Size(706, 471);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.XtraScrollableControl m_pnlQuery;
    }
}
