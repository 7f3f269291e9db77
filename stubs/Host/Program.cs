// The start (stand-in for the host client): sets up the server from the data file, the session,
// the search settings and the module registry, then shows the search manager module in the main
// window with a top bar that does the host's part and a log of actions for host parts not here.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Search.Main;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.Host
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.json");
            if (!File.Exists(dataFile))
            {
                Console.Error.WriteLine("Data file not found: " + dataFile);
                return 2;
            }
            MainForm form = Start(dataFile);
            Application.Run(form);
            return 0;
        }

        /// <summary>Does the host's part: server, session, settings, modules, main window.</summary>
        public static MainForm Start(string dataFile)
        {
            LocalServer server = LocalServer.Load(dataFile);
            ServerProvider.Server = server;
            Record user = server.All(ResultType.User).FirstOrDefault();
            Client.Global.Global.LoginUserId = user?.Id ?? Guid.Empty;
            Client.Global.Global.LoginContactId = user?.Text("contact_id") == null ? Guid.Empty : Guid.Parse(user.Text("contact_id"));
            MainForm form = new MainForm();
            Client.Global.Global.FrmMain = form;
            SearchConfig.instanceOf().LoadConfig();
            ModuleInfoCollection modules = ModuleInfoCollection.InstanceOf();
            modules.Register(typeof(CtrlMain));
            modules.Register(typeof(CtrlSearchAdvanced));
            modules.Register(typeof(CtrlSearchOptions));
            form.DockModule(modules[MainForm.SearchManager].CreateModule(form, true));
            Client.Language.LanguageService.SetLanguage("en");
            return form;
        }
    }
}
