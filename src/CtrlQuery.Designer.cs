namespace PELDEBEX.Client.Search.Main
{
    partial class CtrlQuery
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.scrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
            this.SuspendLayout();
            // 
            // scrollableControl
            // 
            this.scrollableControl.Appearance.BackColor = System.Drawing.SystemColors.Window;
            this.scrollableControl.Appearance.Options.UseBackColor = true;
            this.scrollableControl.AutoScrollMargin = new System.Drawing.Size(16, 16);
            this.scrollableControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollableControl.Location = new System.Drawing.Point(0, 0);
            this.scrollableControl.Name = nameof(scrollableControl);
            this.scrollableControl.Size = new System.Drawing.Size(706, 471);
            this.scrollableControl.TabIndex = 0;
            // 
            // CtrlQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scrollableControl);
            this.Name = nameof(CtrlQuery);
            this.Size = new System.Drawing.Size(706, 471);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.XtraScrollableControl scrollableControl;
    }
}
