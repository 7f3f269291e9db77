// Stand-in for the host's email preview module (ModuleId.EmailPreview): shows the loaded email's
// subject, sender and body and the search terms it was given; Clear empties it; Loading shows progress.
using System;
using System.IO;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Email.Preview.EventArgs;

namespace PELDEBEX.Client.Framework.Email.Preview
{
    [Module(ModuleId.EmailPreview, AllowMultipleInstances = true)]
    public class EmailPreview : BaseUserControl
    {
        private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 54 };
        private readonly TextBox _body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public EmailPreview()
        {
            Controls.Add(_body);
            Controls.Add(_header);
            RegisterHandlers();
        }

        public string Subject { get; private set; }
        public string From { get; private set; }
        public string Body { get; private set; }
        public string Terms { get; private set; }

        public override void RegisterHandlers()
        {
            AddSupportedAction(ActionId.Load, LoadEmail);
            AddSupportedAction(ActionId.Clear, Clear);
            AddSupportedAction(ActionId.Loading, Loading);
        }

        private System.EventArgs LoadEmail(string key, object sender, System.EventArgs e)
        {
            LoadEmailEventArgs args = (LoadEmailEventArgs)e;
            string path = args.Email.BinaryFilePath;
            string content = path != null && File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            int bodyStart = content.IndexOf("\n\n", StringComparison.Ordinal);
            ShowEmail(args.Email.Email.Subject, args.Email.Email.From, bodyStart < 0 ? content : content.Substring(bodyStart + 2), string.Join(", ", args.Terms));
            return null;
        }

        private System.EventArgs Clear(string key, object sender, System.EventArgs e)
        {
            ShowEmail(null, null, null, null);
            return null;
        }

        private System.EventArgs Loading(string key, object sender, System.EventArgs e)
        {
            LoadingEmailEventArgs args = (LoadingEmailEventArgs)e;
            _header.Text = "Loading… " + args.Current * 100 / Math.Max(1, args.Total) + "%";
            return null;
        }

        private void ShowEmail(string subject, string from, string body, string terms)
        {
            Subject = subject;
            From = from;
            Body = body;
            Terms = terms;
            _header.Text = subject == null ? string.Empty : "Subject: " + subject + "\nFrom: " + from + "\nSearch terms: " + terms;
            _body.Text = body ?? string.Empty;
        }
    }
}
