// Stand-in for the server (reached through PELDEBEX.Client.Access.Proxy.ServerProvider.Server): an
// in-memory server loaded from a plain JSON data file, with the stores the screens read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Fax;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Note;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Opportunity;
using PELDEBEX.ServerCluster.Phone;
using PELDEBEX.ServerCluster.Recording;
using PELDEBEX.ServerCluster.Scan;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Task;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Access.Proxy
{
    public interface IServer
    {
        ISearchService SearchService { get; }
        IEmailDB EmailDB { get; }
        IUserSettingDB UserSettingDB { get; }
        ISavedSearchDB SavedSearchDB { get; }
        IOpportunityStageDB OpportunityStageDB { get; }
        IItemRelationDB ItemRelationDB { get; }
        IScanDB ScanDB { get; }
        ICalendarDB CalendarDB { get; }
        IDocumentDB DocumentDB { get; }
        IFaxDB FaxDB { get; }
        INoteDB NoteDB { get; }
        IPhoneDB PhoneDB { get; }
        IRecordingDB RecordingDB { get; }
        ITaskDB TaskDB { get; }
        IOpportunityDB OpportunityDB { get; }
        IPropertyDB<OpportunityProperty> OpportunityPropertyDB { get; }
        IPropertyDB<Currency> CurrencyDB { get; }
        IPropertyDB<ServerCluster.Entity.ProjectProperty> ProjectPropertyDB { get; }

        /// <summary>The stored record of this type and id, or null.</summary>
        Record Find(ResultType type, Guid id);

        /// <summary>Every stored record of this type.</summary>
        IEnumerable<Record> All(ResultType type);

        string UserName(Guid userId);
    }

    public static class ServerProvider
    {
        public static IServer Server { get; set; }
    }

    /// <summary>One stored record: its type, id, date, parent links, fields, address and file.</summary>
    public class Record
    {
        public ResultType Type { get; set; }
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public Guid ParentId { get; set; }
        public Guid ParentRosterId { get; set; }
        public Dictionary<string, JToken> Fields { get; set; } = new Dictionary<string, JToken>();
        public PostAddress Address { get; set; }
        /// <summary>The file a scan, document or email content is kept in, relative to the data file.</summary>
        public string File { get; set; }

        public string Text(string field)
        {
            return Fields.TryGetValue(field, out JToken value) ? value.ToString() : null;
        }
    }

    /// <summary>The data file: records of every type, opportunity stages and item relations.</summary>
    public class DataFile
    {
        public List<Record> Records { get; set; } = new List<Record>();
        public List<OpportunityStage> Stages { get; set; } = new List<OpportunityStage>();
        public List<ItemRelation> Relations { get; set; } = new List<ItemRelation>();
    }

    /// <summary>The server stand-in: the data file's content in memory.</summary>
    public class LocalServer : IServer, IEmailDB, IOpportunityStageDB, IItemRelationDB, IScanDB, ICalendarDB, IDocumentDB,
        IFaxDB, INoteDB, IPhoneDB, IRecordingDB, ITaskDB, IOpportunityDB
    {
        private readonly DataFile _data;
        private readonly string _folder;

        public LocalServer(DataFile data, string folder)
        {
            _data = data;
            _folder = folder;
            SearchService = new LocalSearchService(this);
            UserSettingDB = new FileUserSettingDB();
            SavedSearchDB = new FileSavedSearchDB();
            OpportunityPropertyDB = new NamedDB<OpportunityProperty>(this, ResultType.Opportunity, r => new OpportunityProperty { Id = r.Id, Name = r.Text("name") });
            CurrencyDB = new NamedDB<Currency>(this, ResultType.None, r => new Currency { Id = r.Id, Code = r.Text("name") });
            ProjectPropertyDB = new NamedDB<ServerCluster.Entity.ProjectProperty>(this, ResultType.Project, r => new ServerCluster.Entity.ProjectProperty { Id = r.Id, Name = r.Text("name") });
        }

        /// <summary>Reads a data file (JSON; see stubs/sample-data.json).</summary>
        public static LocalServer Load(string path)
        {
            DataFile data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(path));
            return new LocalServer(data, Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        public ISearchService SearchService { get; }
        public IEmailDB EmailDB => this;
        public IUserSettingDB UserSettingDB { get; }
        public ISavedSearchDB SavedSearchDB { get; }
        public IOpportunityStageDB OpportunityStageDB => this;
        public IItemRelationDB ItemRelationDB => this;
        public IScanDB ScanDB => this;
        public ICalendarDB CalendarDB => this;
        public IDocumentDB DocumentDB => this;
        public IFaxDB FaxDB => this;
        public INoteDB NoteDB => this;
        public IPhoneDB PhoneDB => this;
        public IRecordingDB RecordingDB => this;
        public ITaskDB TaskDB => this;
        public IOpportunityDB OpportunityDB => this;
        public IPropertyDB<OpportunityProperty> OpportunityPropertyDB { get; }
        public IPropertyDB<Currency> CurrencyDB { get; }
        public IPropertyDB<ServerCluster.Entity.ProjectProperty> ProjectPropertyDB { get; }

        public Record Find(ResultType type, Guid id)
        {
            return _data.Records.FirstOrDefault(r => r.Type == type && r.Id == id);
        }

        public IEnumerable<Record> All(ResultType type)
        {
            return _data.Records.Where(r => r.Type == type);
        }

        public string UserName(Guid userId)
        {
            return Find(ResultType.User, userId)?.Text("name");
        }

        private string FilePath(Record record)
        {
            return record?.File == null ? null : Path.Combine(_folder, record.File);
        }

        /// <summary>The record, or an error naming what is missing.</summary>
        private Record Get(ResultType type, Guid id)
        {
            return Find(type, id) ?? throw new KeyNotFoundException("No " + type + " with id " + id + ".");
        }

        public EmailLong Read(Guid id, bool withContent, bool markAsRead)
        {
            Record record = Get(ResultType.Email, id);
            Email email = new Email
            {
                Id = record.Id,
                MessageId = "<" + record.Id + "@local>",
                Subject = record.Text("subject"),
                From = record.Text("from"),
                To = record.Text("to"),
                Timestamp = record.Date
            };
            string path = Path.Combine(Path.GetTempPath(), "email-" + record.Id + ".txt");
            File.WriteAllText(path, "Subject: " + email.Subject + "\nFrom: " + email.From + "\nTo: " + email.To + "\n\n" + record.Text("body"));
            ItemDirection direction = record.Text("direction") == "Outgoing" ? ItemDirection.Outgoing : ItemDirection.Incoming;
            return new EmailLong
            {
                Email = email,
                ItemNews = { new ItemNew { Direction = direction, IsKnown = record.ParentId != Guid.Empty } },
                BinaryFilePath = path
            };
        }

        public IList<OpportunityStage> LoadAll()
        {
            return _data.Stages;
        }

        public IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId)
        {
            return _data.Relations.Where(r => r.ItemType == itemType && r.ItemId == itemId && r.OwnerId == userId).ToList();
        }

        public IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId)
        {
            return _data.Relations.Where(r => r.ItemType == itemType && r.ItemId == itemId && r.OwnerId != userId && r.IsShared).ToList();
        }

        public string ReadPath(Guid id)
        {
            return FilePath(Find(ResultType.Scan, id));
        }

        public CalendarLong Read(Guid id, bool withContent)
        {
            Record record = Get(ResultType.Appointment, id);
            return new CalendarLong { Calendar = new Calendar { Id = id, Subject = record.Text("subject") }, TempLoc = FilePath(record) };
        }

        public DocumentLong Read(Guid userId, Guid id)
        {
            Record record = Get(ResultType.Document, id);
            return new DocumentLong { Document = new Document { Id = id, Name = record.Text("name") }, TempLoc = FilePath(record) };
        }

        FaxLong IFaxDB.Read(Guid id, bool withContent)
        {
            return new FaxLong { Id = id, TempLoc = FilePath(Get(ResultType.Fax, id)) };
        }

        NoteLong INoteDB.Read(Guid id, bool withContent)
        {
            Record record = Get(ResultType.Note, id);
            return new NoteLong { Note = new Note { Id = id, Subject = record.Text("subject") }, TempLoc = FilePath(record) };
        }

        Phone IPhoneDB.Read(Guid id)
        {
            Record record = Get(ResultType.Phone, id);
            return new Phone { Id = id, Number = record.Text("number"), StartTime = record.Date };
        }

        RecordingLong IRecordingDB.Read(Guid id)
        {
            return new RecordingLong { Id = id, TempLoc = FilePath(Get(ResultType.Recording, id)) };
        }

        Task ITaskDB.Read(Guid id)
        {
            return new Task { Id = id, Subject = Get(ResultType.Task, id).Text("subject") };
        }

        Opportunity IOpportunityDB.Read(Guid id)
        {
            return new Opportunity { Id = id, Name = Get(ResultType.Opportunity, id).Text("name") };
        }

        private class NamedDB<T> : IPropertyDB<T>
        {
            private readonly LocalServer _server;
            private readonly ResultType _type;
            private readonly Func<Record, T> _create;

            public NamedDB(LocalServer server, ResultType type, Func<Record, T> create)
            {
                _server = server;
                _type = type;
                _create = create;
            }

            public IDictionary<Guid, T> LoadAll()
            {
                return _server.All(_type).ToDictionary(r => r.Id, _create);
            }
        }
    }

    /// <summary>The login user's settings, kept in user-settings.json in the settings folder.</summary>
    public class FileUserSettingDB : IUserSettingDB
    {
        private static string FilePath => Path.Combine(Client.Config.SearchConfig.SettingsFolder, "user-settings.json");

        private static List<UserSetting> ReadAll()
        {
            return File.Exists(FilePath) ? JsonUtils.FromJson<List<UserSetting>>(File.ReadAllText(FilePath)) : new List<UserSetting>();
        }

        public UserSetting Get(string key)
        {
            return ReadAll().FirstOrDefault(s => s.UserId == Global.Global.LoginUserId && s.Key == key);
        }

        public void SaveOrUpdate(UserSetting setting)
        {
            List<UserSetting> settings = ReadAll();
            settings.RemoveAll(s => s.UserId == setting.UserId && s.Key == setting.Key);
            settings.Add(setting);
            File.WriteAllText(FilePath, JsonUtils.ToJson(settings));
        }
    }

    /// <summary>Saved searches, kept in saved-searches.json in the settings folder.</summary>
    public class FileSavedSearchDB : ISavedSearchDB
    {
        private static string FilePath => Path.Combine(Client.Config.SearchConfig.SettingsFolder, "saved-searches.json");

        private static List<SavedSearch> ReadAll()
        {
            return File.Exists(FilePath) ? JsonUtils.FromJson<List<SavedSearch>>(File.ReadAllText(FilePath)) : new List<SavedSearch>();
        }

        public IList<SavedSearch> List(Guid userId)
        {
            return ReadAll().Where(s => s.CreatedBy == userId).ToList();
        }

        public void Save(SavedSearch savedSearch)
        {
            List<SavedSearch> all = ReadAll();
            if (savedSearch.Id == Guid.Empty)
            {
                savedSearch.Id = Guid.NewGuid();
            }
            all.RemoveAll(s => s.Id == savedSearch.Id);
            all.Add(savedSearch);
            File.WriteAllText(FilePath, JsonUtils.ToJson(all));
        }
    }
}

namespace PELDEBEX.Client.Access.Cache.Shared
{
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.ServerCluster.Module;

    /// <summary>The client's cache of entities, read from the server.</summary>
    public static class CommonDB
    {
        /// <summary>The entity whose type and id both match, with its name and post address; else null.</summary>
        public static IEntityItem GetEntityItem(EntityBase entity)
        {
            if (!Enum.TryParse(entity.EntityType.ToString(), out ResultType type))
            {
                return null;
            }
            Record record = ServerProvider.Server.Find(type, entity.Id);
            return record == null ? null : ToItem(record, entity.EntityType);
        }

        /// <summary>Every entity of this type, by name.</summary>
        public static IList<IEntityItem> LoadAll(EntityType entityType)
        {
            if (!Enum.TryParse(entityType.ToString(), out ResultType type))
            {
                return new List<IEntityItem>();
            }
            return ServerProvider.Server.All(type).Select(r => (IEntityItem)ToItem(r, entityType)).OrderBy(i => i.Name).ToList();
        }

        /// <summary>Every roster, by name.</summary>
        public static IList<RosterListView> LoadRosters()
        {
            return ServerProvider.Server.All(ResultType.Roster).Select(r => new RosterListView { Id = r.Id, Name = r.Text("name") }).OrderBy(r => r.Name).ToList();
        }

        internal static EntityItem ToItem(Record record, EntityType entityType)
        {
            EntityItem item = entityType == EntityType.Contact ? new ContactItem() : new EntityItem { EntityType = entityType };
            item.Id = record.Id;
            item.Name = record.Text("name");
            item.EmailAddress = record.Text("email");
            item.Website = record.Text("website");
            item.PostAddress = record.Address ?? new PostAddress();
            return item;
        }
    }

    public static class ContactDB
    {
        public static ContactItem ContactFromContactId(Guid contactId)
        {
            return (ContactItem)CommonDB.GetEntityItem(new ServerCluster.Object.Entity(EntityType.Contact, contactId));
        }

        public static IList<ContactItem> LoadAllContacts()
        {
            return ServerProvider.Server.All(ResultType.Contact).Select(r => (ContactItem)CommonDB.ToItem(r, EntityType.Contact)).ToList();
        }
    }
}
