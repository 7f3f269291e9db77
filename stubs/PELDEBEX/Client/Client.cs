// Stand-in for the host client's shared services: language catalog (PELDEBEX.Client.Language),
// search settings (PELDEBEX.Client.Config), session globals and the licence check
// (PELDEBEX.Client.Global, PELDEBEX.ServerCluster.License), and the icon list (PELDEBEX.Client.Icon).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Library.SearchIndex;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Language
{
    public delegate void LanguageChangedDlg(object sender, string language);

    /// <summary>
    /// Texts by key from one plain key=value catalog file per language (lang/NAME.lang beside the
    /// program). A key the catalog does not hold comes back as given; both are formatted with the args.
    /// </summary>
    public static class LanguageService
    {
        private static Dictionary<string, string> s_catalog;

        public static event LanguageChangedDlg LanguageChanged;

        public static event LanguageChangedDlg OnLanguageChanged
        {
            add { LanguageChanged += value; }
            remove { LanguageChanged -= value; }
        }

        public static bool Enabled
        {
            get { return true; }
        }

        public static string Language { get; private set; } = "en";

        public static string GetString(string key, params object[] args)
        {
            if (s_catalog == null)
            {
                s_catalog = LoadCatalog(Language);
            }
            string text = key != null && s_catalog.TryGetValue(key, out string value) ? value : key;
            return args == null || args.Length == 0 || text == null ? text : string.Format(CultureInfo.CurrentCulture, text, args);
        }

        /// <summary>Switches to another catalog and tells every screen to relabel.</summary>
        public static void SetLanguage(string language)
        {
            s_catalog = LoadCatalog(language);
            Language = language;
            LanguageChanged?.Invoke(null, language);
        }

        private static Dictionary<string, string> LoadCatalog(string language)
        {
            Dictionary<string, string> catalog = new Dictionary<string, string>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang", language + ".lang");
            if (!File.Exists(path))
            {
                return catalog;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("#", StringComparison.Ordinal) || equals <= 0)
                {
                    continue;
                }
                catalog[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Replace("\\n", "\n");
            }
            return catalog;
        }
    }

    /// <summary>Message texts, used both as catalog keys and as the English text itself.</summary>
    public static class LanguageIndex
    {
        public const string MSG_061_03361 = "Add {0} template";
        public const string MSG_061_03364 = "Map";
        public const string MSG_061_03365 = "Locate";
        public const string MSG_061_03446 = "({0})";
        public const string MSG_062_03363 = "Add to {0}";
        public const string MSG_062_03378 = "roster";
        public const string MSG_062_03442 = "Copy {0}";
        public const string MSG_062_03443 = "The search could not be started:";
        public const string MSG_062_03444 = "No matched results!";
        public const string MSG_062_03445 = "Nothing Found";
        public const string MSG_062_03447 = "The record can no longer be found.";
        public const string MSG_062_03448 = "Locate record";
        public const string MSG_062_03450 = "Email";
        public const string MSG_062_03451 = "Preview failed";
        public const string MSG_062_03452 = "Copy";
        public const string MSG_062_03453 = "Open";
        public const string MSG_062_03454 = "Bulk SMS";
        public const string MSG_063_03366 = "Preview";
        public const string MSG_063_03437 = "Search";
        public const string MSG_063_03449 = "Unable to load the {0}.";
        public const string MSG_081_04014 = "Unable to open the {0}.";
        public const string MSG_081_04015 = "Open {0}";
        public const string MSG_081_04016 = "Bulk email";
    }

    /// <summary>Item names, as shown in messages.</summary>
    public static class ItemName
    {
        public const string Invoice = "Invoice";
        public const string Opportunity = "Opportunity";
        public const string Phone = "Phone call";
        public const string SMS = "SMS";
        public const string Task = "Task";
        public const string Ticket = "Ticket";
    }
}

namespace PELDEBEX.ServerCluster.License
{
    public enum ClientFeatureType
    {
        Commission,
        AdvanceCommission,
        SMSMarketingProcess,
        TaskTemplate
    }
}

namespace PELDEBEX.Client.Global
{
    /// <summary>The session's globals: main window, login user and contact, and the licence check.</summary>
    public static class Global
    {
        public static Form FrmMain { get; set; }
        public static Guid LoginUserId { get; set; }
        public static Guid LoginContactId { get; set; }
        public static bool SearchShowClientIdField { get; set; }

        /// <summary>The licence server is not here: every licensed feature is refused.</summary>
        public static bool IsEnabled(ClientFeatureType feature)
        {
            return false;
        }
    }
}

namespace PELDEBEX.Client.Config
{
    /// <summary>
    /// The search options and column widths in force, stored in search.json in the folder that
    /// PELDEBEX_SETTINGS_DIR names (else the user's application data folder).
    /// </summary>
    public class SearchConfig
    {
        private static SearchConfig s_instance;

        public static SearchOptions SearchOptions { get; set; }
        public static SerializableDictionary<ResultType, SerializableDictionary<string, int>> FieldWidths { get; set; }

        public static SearchConfig instanceOf()
        {
            return s_instance ?? (s_instance = new SearchConfig());
        }

        public static string SettingsFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PELDEBEX_SETTINGS_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELDEBEX");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(SettingsFolder, "search.json"); }
        }

        /// <summary>Reads the stored settings, or takes the first-start defaults.</summary>
        public void LoadConfig()
        {
            Stored stored = File.Exists(FilePath) ? JsonUtils.FromJson<Stored>(File.ReadAllText(FilePath)) : null;
            SearchOptions = stored?.Options ?? DefaultOptions();
            FieldWidths = stored?.FieldWidths ?? new SerializableDictionary<ResultType, SerializableDictionary<string, int>>();
            foreach (ResultType type in Enum.GetValues(typeof(ResultType)))
            {
                if (!SearchOptions.FieldNames.ContainsKey(type))
                {
                    SearchOptions.FieldNames[type] = DefaultColumns(type);
                }
            }
        }

        public void SaveConfig()
        {
            File.WriteAllText(FilePath, JsonUtils.ToJson(new Stored { Options = SearchOptions, FieldWidths = FieldWidths }));
        }

        /// <summary>Every result type the schema knows, first page, 30 a page, default columns.</summary>
        private static SearchOptions DefaultOptions()
        {
            return new SearchOptions
            {
                UserId = Global.Global.LoginUserId,
                PageNumber = 0,
                PageSize = 30,
                Type = SearchSchema.AllTypes,
                DateRange = DateRange.All,
                LastNumberOfDays = 30
            };
        }

        private static List<string> DefaultColumns(ResultType type)
        {
            return SearchSchema.Fields(type).Where(f => f.IsDefault).Select(f => f.Name).ToList();
        }

        private class Stored
        {
            public SearchOptions Options { get; set; }
            public SerializableDictionary<ResultType, SerializableDictionary<string, int>> FieldWidths { get; set; }
        }
    }
}

namespace PELDEBEX.Client.Icon
{
    /// <summary>The client's shared icons. The art is not here: each icon is a blank placeholder.</summary>
    public static class ControlIconList
    {
        public const int Copy = 0;
        public const int Map = 1;
        public const int BulkEmail = 2;
        public const int Sales = 3;
        public const int Invoice = 4;
        public const int Estimate = 5;
        private const int FirstTypeIcon = 6;
        private static ImageList s_imageList;

        public static ImageList ImageList
        {
            get
            {
                if (s_imageList == null)
                {
                    s_imageList = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
                    for (int i = 0; i < FirstTypeIcon + 64; i++)
                    {
                        s_imageList.Images.Add(new Bitmap(16, 16));
                    }
                }
                return s_imageList;
            }
        }

        /// <summary>The icon of a result type: one per flag bit.</summary>
        public static int TypeIndex(ResultType type)
        {
            ulong bits = (ulong)type;
            int bit = 0;
            while (bits > 1)
            {
                bits >>= 1;
                bit++;
            }
            return FirstTypeIcon + bit;
        }
    }
}
