using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Host;
using PELDEBEX.ServerCluster.Search;

namespace Search.Tests
{
    /// <summary>
    /// Starts the host the way its Main does, on a data file of the test's own, in a settings
    /// folder of its own, and helps a test reach the screens' controls and wait for them.
    /// </summary>
    public sealed class HostSession : IDisposable
    {
        public MainForm Form { get; }
        public IModule SearchManager { get; }
        public string Folder { get; }

        public HostSession(DataFile data = null)
        {
            Folder = Path.Combine(Path.GetTempPath(), "search-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("PELDEBEX_SETTINGS_DIR", Folder);
            string dataFile = Path.Combine(Folder, "data.json");
            if (data == null)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test-data.json"), dataFile);
            }
            else
            {
                File.WriteAllText(dataFile, JsonConvert.SerializeObject(data));
            }
            HostLog.Entries.Clear();
            Form = Program.Start(dataFile);
            Form.Show();
            SearchManager = ModuleInfoCollection.InstanceOf()[MainForm.SearchManager].PrimaryModule;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>Runs the message loop until the condition holds (or five seconds pass).</summary>
        public static bool Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Application.DoEvents();
            return done();
        }

        /// <summary>
        /// Acts on the next open form of type T once it is shown (a dialog's modal loop runs the
        /// timer), then stops.
        /// </summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
