// Stand-in for the maker's server library: the record types the server stores and the client reads
// (emails, stages, relations, settings, and the records older screens open).
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.ServerCluster.Email
{
    public enum ItemDirection
    {
        Incoming,
        Outgoing,
        From,
        To
    }

    public enum Importance
    {
        Low,
        Normal,
        High
    }

    public class Email
    {
        public Guid Id { get; set; }
        public string MessageId { get; set; }
        public string Subject { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>How one user holds an email: its direction and whether its sender is known.</summary>
    public class ItemNew
    {
        public ItemDirection Direction { get; set; }
        public bool IsKnown { get; set; }
    }

    public class EmailLong
    {
        public Email Email { get; set; }
        public IList<ItemNew> ItemNews { get; set; } = new List<ItemNew>();
        /// <summary>A file holding the email's whole content.</summary>
        public string BinaryFilePath { get; set; }
    }

    public interface IEmailDB
    {
        EmailLong Read(Guid id, bool withContent, bool markAsRead);
    }
}

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Field and column names the client reads.</summary>
    public static class CV
    {
        public const string ID = "ID";
        public const string CONTACT_ID = "contact_id";
        public const string StageId = "stage_id";
        public const string Type = "type";
        public const string RecordDate = "record_date";
        public const string Timestamp = "timestamp";
        public const string TaskComplete = "task_complete";
        public const string TaskDue = "task_due";
    }

    public enum InvoiceType
    {
        Invoice,
        Estimate
    }

    public enum PhoneStatus
    {
        Ringing,
        Answered,
        Missed
    }

    public class OpportunityStage
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsCompletedWon { get; set; }
    }

    /// <summary>A roster entry as listed for selection.</summary>
    public class RosterListView
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace PELDEBEX.ServerCluster.Calendar
{
    public enum CalendarType
    {
        Appointment,
        Meeting
    }

    public enum MeetingStatus
    {
        None,
        Accepted,
        Declined
    }

    public class Calendar
    {
        public Guid Id { get; set; }
        public string Subject { get; set; }
    }

    public class CalendarLong
    {
        public Calendar Calendar { get; set; }
        public string TempLoc { get; set; }
    }

    public interface ICalendarDB
    {
        CalendarLong Read(Guid id, bool withContent);
    }
}

namespace PELDEBEX.ServerCluster.Scan
{
    public enum ScanType
    {
        Document,
        Image
    }

}

namespace PELDEBEX.ServerCluster.Document
{
    public class Document
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class DocumentLong
    {
        public Document Document { get; set; }
        public string TempLoc { get; set; }
    }

    public interface IDocumentDB
    {
        DocumentLong Read(Guid userId, Guid id);
    }
}

namespace PELDEBEX.ServerCluster.Fax
{
    public class FaxLong
    {
        public Guid Id { get; set; }
        public string TempLoc { get; set; }
    }

    public interface IFaxDB
    {
        FaxLong Read(Guid id, bool withContent);
    }
}

namespace PELDEBEX.ServerCluster.Recording
{
    public class RecordingLong
    {
        public Guid Id { get; set; }
        public string TempLoc { get; set; }
    }

    public interface IRecordingDB
    {
        RecordingLong Read(Guid id);
    }
}

namespace PELDEBEX.ServerCluster.Note
{
    public class Note
    {
        public Guid Id { get; set; }
        public string Subject { get; set; }
    }

    public class NoteLong
    {
        public Note Note { get; set; }
        public string TempLoc { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.Phone
{
    public class Phone
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
        public Guid RecordingId { get; set; }
        public DateTime StartTime { get; set; }
    }

}

namespace PELDEBEX.ServerCluster.Task
{
    public class Task
    {
        public Guid Id { get; set; }
        public string Subject { get; set; }
    }

    public interface ITaskDB
    {
        Task Read(Guid id);
    }
}

namespace PELDEBEX.ServerCluster.Opportunity
{
    public class Opportunity
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class OpportunityProperty
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class Currency
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
    }

    public interface IOpportunityDB
    {
        Opportunity Read(Guid id);
    }

    public interface IOpportunityStageDB
    {
        IList<Module.OpportunityStage> LoadAll();
    }

    public interface IPropertyDB<T>
    {
        IDictionary<Guid, T> LoadAll();
    }
}

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectProperty
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.Server
{
    public class UserSetting
    {
        public Guid UserId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Settings of the login user.</summary>
    public interface IUserSettingDB
    {
        UserSetting Get(string key);
        void SaveOrUpdate(UserSetting setting);
    }

    public interface ISavedSearchDB
    {
        void Save(SavedSearch savedSearch);
        IList<SavedSearch> List(Guid userId);
    }
}

namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>An item related to an entity (the left side).</summary>
    public class ItemRelation
    {
        public EntityType LeftType { get; set; }
        public Guid LeftId { get; set; }
        public ItemType ItemType { get; set; }
        public Guid ItemId { get; set; }
        public Guid OwnerId { get; set; }
        public bool IsShared { get; set; }
    }

    public interface IItemRelationDB
    {
        /// <summary>The relations of the item that this user owns.</summary>
        IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId);

        /// <summary>The relations of the item that others share.</summary>
        IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId);
    }

    public interface ISearchService
    {
        SearchResponse Search(SearchRequest request);
    }
}

namespace PELDEBEX.ServerCluster.Common
{
    public interface IScanDB
    {
        /// <summary>The path of the scan's file, or null when there is no such scan.</summary>
        string ReadPath(Guid id);
    }

    public interface INoteDB
    {
        Note.NoteLong Read(Guid id, bool withContent);
    }

    public interface IPhoneDB
    {
        Phone.Phone Read(Guid id);
    }

    public static class Utilities
    {
        public static T ParseEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
