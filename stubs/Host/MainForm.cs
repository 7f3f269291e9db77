// The host's main window (stand-in): a top bar with the host's search controls, the search
// manager module, and the log of actions addressed to host parts that are not in this project.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Search.EventArgs;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Host
{
    public class MainForm : Form
    {
        public const string SearchManager = "Search.Modules.SearchManager";

        public readonly TextBox SearchBox = new TextBox { Width = 260 };
        public readonly ComboBox SavedSearches = new ComboBox { Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        public readonly ListBox Log = new ListBox { Dock = DockStyle.Bottom, Height = 110, HorizontalScrollbar = true };
        private readonly Panel _body = new Panel { Dock = DockStyle.Fill };

        public MainForm()
        {
            Text = "Search (host stand-in)";
            Size = new Size(1150, 780);
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            bar.Controls.Add(SearchBox);
            bar.Controls.Add(Button("Search", (s, e) => Search()));
            bar.Controls.Add(Button("Advanced search", (s, e) => AdvancedSearch()));
            bar.Controls.Add(Button("Search options", (s, e) => SearchOptions()));
            bar.Controls.Add(new Label { Text = "Saved searches:", AutoSize = true, Padding = new Padding(12, 6, 0, 0) });
            bar.Controls.Add(SavedSearches);
            bar.Controls.Add(Button("Run", (s, e) => RunSavedSearch()));
            Controls.Add(_body);
            Controls.Add(Log);
            Controls.Add(bar);
            AcceptButton = (IButtonControl)bar.Controls[1];
            HostLog.EntryAdded += entry => Log.SelectedIndex = Log.Items.Add(entry);
            LoadSavedSearches();
        }

        public void DockModule(IModule module)
        {
            Control control = (Control)module;
            control.Dock = DockStyle.Fill;
            _body.Controls.Add(control);
        }

        public void Search()
        {
            Actions.PerformAction(SearchManager, ActionId.SearchTextUpdated, this, new SearchRequestArgs(SearchBox.Text));
        }

        public void AdvancedSearch()
        {
            Actions.PerformAction(SearchManager, ActionId.AdvancedSearch, this, EventArgs.Empty);
            LoadSavedSearches();
        }

        public void SearchOptions()
        {
            using (frmSearchOptions dialog = new frmSearchOptions())
            {
                dialog.ShowDialog(this);
            }
        }

        public void RunSavedSearch()
        {
            if (!(SavedSearches.SelectedItem is SavedSearch saved))
            {
                return;
            }
            SearchEventArgs args = new SearchEventArgs
            {
                Conditions = saved.Conditions,
                Options = saved.Options.ToSearchOptions(),
                FieldWidths = saved.Layout.ToFieldWidths()
            };
            Actions.PerformAction(SearchManager, ActionId.Search, this, args);
        }

        public void LoadSavedSearches()
        {
            SavedSearches.Items.Clear();
            foreach (SavedSearch saved in ServerProvider.Server.SavedSearchDB.List(Client.Global.Global.LoginUserId))
            {
                SavedSearches.Items.Add(saved);
            }
            if (SavedSearches.Items.Count > 0)
            {
                SavedSearches.SelectedIndex = SavedSearches.Items.Count - 1;
            }
        }

        private static Button Button(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }
    }
}
