/*
 * A small modal dialog asks for a saved-search name, and the caller reads it through GetName after
 * ShowDialog returns OK. The OK handler closes the form only when the text box holds
 * non-whitespace text. Otherwise it reveals the red error label that was hidden at construction.
 * Captions load from the language service when the form is built and again on every language
 * change. Dispose removes that subscription so the service's event no longer refers to a disposed
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Search.Main
{
    public class FrmSavedSearchName : XtraForm
    {
        private System.ComponentModel.IContainer components;
        private SimpleButton btnCancel;
        private SimpleButton btnOk;
        private LabelControl m_lblSavedName;
        private TextBox m_txtSavedName;
        private LabelControl m_lblError;

        public FrmSavedSearchName()
        {
            InitializeComponent();
            // The error label stays hidden until an OK click is rejected, and no code path hides
            // it again afterwards.
            m_lblError.Hide();
            m_txtSavedName.Focus();
            LoadLanguage();
            LanguageService.LanguageChanged += _OnLanguage_Changed;
        }

        /// <summary>
        /// Returns the text exactly as typed, untrimmed. It is meaningful once ShowDialog has
        /// returned OK.
        /// </summary>
        public string GetName()
        {
            return m_txtSavedName.Text;
        }

        /// <summary>
        /// The language event may be raised off the UI thread. BeginInvoke queues the caption
        /// reload onto the form's thread without blocking the raiser.
        /// </summary>
        private void _OnLanguage_Changed(object sender, string languageName)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(LoadLanguage));
            }
            else
            {
                LoadLanguage();
            }
        }

        private void LoadLanguage()
        {
            btnCancel.Text = LanguageService.GetString("$Common.Cancel");
            btnOk.Text = LanguageService.GetString("$Common.OK");
            Text = LanguageService.GetString("$Main.FrmSearchAdvanced.SavedSearchName");
            m_lblSavedName.Text = LanguageService.GetString("$Main.FrmSearchAdvanced.SavedSearchNameMessage");
            m_lblError.Text = LanguageService.GetString("$Main.FrmSearchAdvanced.SavedSearchNameError");
        }

        private void _OnCancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _OnOkButtonClick(object sender, EventArgs e)
        {
            // A whitespace-only entry such as "   " counts as empty. No DialogResult is set in
            // that case, so the dialog stays open with the error shown.
            if (!string.IsNullOrWhiteSpace(m_txtSavedName.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                m_lblError.Show();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.LanguageChanged -= _OnLanguage_Changed;
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            btnCancel = new SimpleButton();
            btnOk = new SimpleButton();
            m_lblSavedName = new LabelControl();
            m_txtSavedName = new TextBox();
            m_lblError = new LabelControl();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new Point(201, 117);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(81, 28);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.Click += _OnCancelButtonClick;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new Point(114, 117);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(81, 28);
            btnOk.TabIndex = 4;
            btnOk.Text = "OK";
            btnOk.Click += _OnOkButtonClick;
            // 
            // m_lblSavedName
            // 
            m_lblSavedName.Appearance.Font = new Font("Tahoma", 10F);
            m_lblSavedName.Appearance.Options.UseFont = true;
            m_lblSavedName.Location = new Point(12, 12);
            m_lblSavedName.Name = "m_lblSavedName";
            m_lblSavedName.Size = new Size(196, 16);
            m_lblSavedName.TabIndex = 6;
            m_lblSavedName.Text = "Please type the name of search:";
            // 
            // m_txtSavedName
            // 
            m_txtSavedName.Location = new Point(12, 46);
            m_txtSavedName.Name = "m_txtSavedName";
            m_txtSavedName.Size = new Size(270, 21);
            m_txtSavedName.TabIndex = 1;
            // 
            // m_lblError
            // 
            m_lblError.Appearance.BackColor = Color.Transparent;
            m_lblError.Appearance.Font = new Font("Tahoma", 10F);
            m_lblError.Appearance.ForeColor = Color.Red;
            m_lblError.Appearance.Options.UseBackColor = true;
            m_lblError.Appearance.Options.UseFont = true;
            m_lblError.Appearance.Options.UseForeColor = true;
            m_lblError.Location = new Point(12, 73);
            m_lblError.Name = "m_lblError";
            m_lblError.Size = new Size(199, 16);
            m_lblError.TabIndex = 6;
            m_lblError.Text = "The name of search cann't be empty";
            // 
            // FrmSavedSearchName
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(294, 157);
            Controls.Add(m_txtSavedName);
            Controls.Add(m_lblError);
            Controls.Add(m_lblSavedName);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FrmSavedSearchName";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Saved Search Name";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
