// Stand-in for the host framework and the maker's libraries: the members only the older screens
// (ctrlMain, ctrlQuery, ctrlSearchAdvanced, ctrlSearchOptions) call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Search;

namespace PELDEBEX.ServerCluster.Phone
{
    public enum CallState
    {
        Ringing,
        Connected,
        Ended
    }
}

namespace PELDEBEX.ServerCluster.Recording
{
    public enum RecordingType
    {
        Call,
        Voicemail
    }
}

namespace PELDEBEX.ServerCluster.Opportunity
{
    public enum OpportunityClassification
    {
        Hot,
        Warm,
        Cold
    }
}

namespace PELDEBEX.ServerCluster.Company
{
    [Serializable]
    public class CompanyItem : EntityItem
    {
        public CompanyItem()
        {
            EntityType = EntityType.Company;
        }
    }
}

namespace PELDEBEX.ServerCluster.Entity
{
    [Serializable]
    public class ProjectItem : EntityItem
    {
        public ProjectItem()
        {
            EntityType = EntityType.Project;
        }
    }
}

namespace PELDEBEX.Library.ControlLibrary
{
    /// <summary>A named property (priority, status, stage, type) offered in a list.</summary>
    public class PropertyItem
    {
        public ServerCluster.Entity.ProjectProperty Property { get; set; }

        public override string ToString()
        {
            return Property?.Name;
        }
    }

    public class ProjectPriorityItem : PropertyItem
    {
    }

    public class ProjectStatusItem : PropertyItem
    {
    }

    public class OpportunityStageItem : PropertyItem
    {
    }

    public class OpportunityTypeItem : PropertyItem
    {
    }

    public class ProjectCategoryItem
    {
        public CategoryItem Category { get; set; }

        public override string ToString()
        {
            return Category?.Name;
        }
    }

    public class OpportunityCurrencyItem
    {
        public ServerCluster.Opportunity.Currency Currency { get; set; }

        public override string ToString()
        {
            return Currency?.Code;
        }
    }
}

namespace PELDEBEX.Library.ClientLibrary
{
    /// <summary>Orders entity items by name.</summary>
    public class EntityItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((IEntityItem)x)?.Name, ((IEntityItem)y)?.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}

namespace PELDEBEX.Library.CommonLibrary
{
    public static class ThreadProcess
    {
        /// <summary>Opens the file with the program the system associates with it.</summary>
        public static void launchShell(string path)
        {
            Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
        }
    }
}

namespace PELDEBEX.Client.Access.Cache.Shared
{
    public static class CompanyDB
    {
        public static IList<ServerCluster.Company.CompanyItem> LoadAllCompaniesByOwnerId(Guid ownerId)
        {
            return ServerProvider.Server.All(ResultType.Company)
                .Select(r => new ServerCluster.Company.CompanyItem { Id = r.Id, Name = r.Text("name"), OwnerId = ownerId })
                .ToList();
        }
    }

    public static class ProjectDB
    {
        public static IList<ServerCluster.Entity.ProjectItem> LoadAllProjects()
        {
            return ServerProvider.Server.All(ResultType.Project)
                .Select(r => new ServerCluster.Entity.ProjectItem { Id = r.Id, Name = r.Text("name") })
                .ToList();
        }
    }

    public static class CategoryDB
    {
        public static CategoryItem[] ReadAll()
        {
            return ServerProvider.Server.All(ResultType.Categories)
                .Select(r => new CategoryItem { Id = r.Id, Name = r.Text("name"), FullPathWithoutAllCategories = r.Text("name") })
                .ToArray();
        }
    }

    public static class UserDB
    {
        /// <summary>The login user.</summary>
        public static EntityItem CurrentUser()
        {
            Guid id = Global.Global.LoginUserId;
            return new EntityItem { EntityType = EntityType.User, Id = id, Name = ServerProvider.Server.UserName(id) };
        }
    }
}

namespace PELDEBEX.Client.Framework.Generic
{
    /// <summary>A new or opened item for an editor module.</summary>
    public class NewEventArgs<T> : System.EventArgs
    {
        public T Item { get; }
        public Guid UserId { get; }
        public bool ReadOnly { get; }

        public NewEventArgs(T item, Guid userId, bool readOnly)
        {
            Item = item;
            UserId = userId;
            ReadOnly = readOnly;
        }
    }
}

namespace PELDEBEX.Client.Framework.Phone.Action.EventArgs
{
    public class NewPhoneEventArgs : System.EventArgs
    {
        public ServerCluster.Phone.Phone Phone { get; }
        public ServerCluster.Email.ItemDirection Direction { get; }
        public bool IsKnown { get; }
        public bool IsRead { get; }
        public bool HasRecording { get; }
        public DateTime StartTime { get; }

        public NewPhoneEventArgs(ServerCluster.Phone.Phone phone, ServerCluster.Email.ItemDirection direction, bool isKnown, bool isRead, bool hasRecording, DateTime startTime)
        {
            Phone = phone;
            Direction = direction;
            IsKnown = isKnown;
            IsRead = isRead;
            HasRecording = hasRecording;
            StartTime = startTime;
        }
    }
}

namespace PELDEBEX.Client.Framework.Recording.Viewer.EventArgs
{
    public class LoadRecordingEventArgs : System.EventArgs
    {
        public string FilePath { get; }

        public LoadRecordingEventArgs(string filePath)
        {
            FilePath = filePath;
        }
    }
}

namespace PELDEBEX.Client.Framework.Note.Action.EventArgs
{
    public class NewNoteEventArgs : System.EventArgs
    {
        public ServerCluster.Note.Note Note { get; }
        public Guid UserId { get; }
        public bool IsNew { get; }
        public string BinaryFilePath { get; set; }

        public NewNoteEventArgs(ServerCluster.Note.Note note, Guid userId, bool isNew)
        {
            Note = note;
            UserId = userId;
            IsNew = isNew;
        }
    }
}
