// Stand-in for the host client's framework: the event argument types that modules and host parts
// exchange with actions. Each only carries what it is given.
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.DragDrop;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Search;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Framework.Search.EventArgs
{
    public class SearchRequestArgs : System.EventArgs
    {
        public string SearchString { get; }

        public SearchRequestArgs(string searchString)
        {
            SearchString = searchString;
        }
    }

    public class SearchEventArgs : System.EventArgs
    {
        public IList<Condition> Conditions { get; set; }
        public SearchOptions Options { get; set; }
        public SerializableDictionary<ResultType, SerializableDictionary<string, int>> FieldWidths { get; set; }
    }

    public class AdvancedSearchConditionArgs : System.EventArgs
    {
        public IList<Condition> Conditions { get; }

        public AdvancedSearchConditionArgs(IList<Condition> conditions)
        {
            Conditions = conditions;
        }
    }

    public class SearchOptionsArgs : System.EventArgs
    {
        public SearchOptions Options { get; }
        public SerializableDictionary<ResultType, SerializableDictionary<string, int>> FieldWidths { get; }
        public bool IsReporting { get; }

        public SearchOptionsArgs(SearchOptions options, SerializableDictionary<ResultType, SerializableDictionary<string, int>> fieldWidths, bool isReporting)
        {
            Options = options;
            FieldWidths = fieldWidths;
            IsReporting = isReporting;
        }
    }

    public class ResultTypesArgs : System.EventArgs
    {
        public ResultType Type { get; }

        public ResultTypesArgs(ResultType type)
        {
            Type = type;
        }
    }
}

namespace PELDEBEX.Client.Framework.Email.Action.EventArgs
{
    public class NewEmailEventArgs : System.EventArgs
    {
        public ItemDirection Direction { get; }
        public bool IsKnown { get; }
        public ServerCluster.Email.Email Email { get; }
        public bool IsRead { get; }
        public DateTime Timestamp { get; }
        public string BinaryFilePath { get; set; }

        public NewEmailEventArgs(ItemDirection direction, bool isKnown, ServerCluster.Email.Email email, bool isRead, DateTime timestamp)
        {
            Direction = direction;
            IsKnown = isKnown;
            Email = email;
            IsRead = isRead;
            Timestamp = timestamp;
        }
    }
}

namespace PELDEBEX.Client.Framework.Email.Preview.EventArgs
{
    public class LoadEmailEventArgs : System.EventArgs
    {
        public NewEmailEventArgs Email { get; }
        public List<string> Terms { get; } = new List<string>();

        public LoadEmailEventArgs(NewEmailEventArgs email)
        {
            Email = email;
        }
    }

    public class LoadingEmailEventArgs : System.EventArgs
    {
        public string Subject { get; }
        public string From { get; }
        public string To { get; }
        public DateTime Date { get; }
        public long Total { get; }
        public long Current { get; }

        public LoadingEmailEventArgs(string subject, string from, string to, DateTime date, long total, long current)
        {
            Subject = subject;
            From = from;
            To = to;
            Date = date;
            Total = total;
            Current = current;
        }
    }

    public class GetLastTimestampEventArgs : System.EventArgs
    {
        public DateTime LastTimestamp { get; set; }
    }
}

namespace PELDEBEX.Client.Framework.Email.Editor.EventArgs
{
    public class ViewEmailEventArgs : System.EventArgs
    {
        public Guid Id { get; }
        public string MessageId { get; }
        public string FilePath { get; }

        public ViewEmailEventArgs(Guid id, string messageId, string filePath = null)
        {
            Id = id;
            MessageId = messageId;
            FilePath = filePath;
        }
    }
}

namespace PELDEBEX.Client.Framework.Default.EventArgs
{
    public class IdEventArgs : System.EventArgs
    {
        public Guid Id { get; }

        public IdEventArgs(Guid id)
        {
            Id = id;
        }
    }

    public class ItemGuidDoubleArgs : System.EventArgs
    {
        public Guid First { get; }
        public Guid Second { get; }

        public ItemGuidDoubleArgs(Guid first, Guid second)
        {
            First = first;
            Second = second;
        }
    }
}

namespace PELDEBEX.Client.Framework.Business
{
    public class MultiEntityArgs : System.EventArgs
    {
        public IEntityItem[] Items { get; }

        public MultiEntityArgs(IEntityItem[] items)
        {
            Items = items;
        }
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityDetail.EventArgs
{
    public class LoadFormArgs : System.EventArgs
    {
        public EntityBase Entity { get; }

        public LoadFormArgs(EntityBase entity)
        {
            Entity = entity;
        }
    }
}

namespace PELDEBEX.Client.Framework.Calendar.Editor.EventArgs
{
    public class ViewAppointmentArgs : System.EventArgs
    {
        public Guid Id { get; }
        public string FilePath { get; }

        public ViewAppointmentArgs(Guid id)
        {
            Id = id;
        }

        public ViewAppointmentArgs(ServerCluster.Calendar.Calendar calendar, string filePath)
        {
            Id = calendar.Id;
            FilePath = filePath;
        }
    }
}

namespace PELDEBEX.Client.Framework.Main.Shell.Types
{
    public enum NavBarItemType
    {
        Search,
        Contact,
        Company,
        Project,
        Supplier,
        Calendar,
        Note,
        Email,
        Document,
        Task,
        Phone,
        Employee,
        Opportunity,
        Roster,
        Quote,
        Invoice,
        Waybill,
        Ticket,
        SMS,
        User,
        Map
    }

    public static class Utils
    {
        /// <summary>The nav bar item that shows entities or items of this type.</summary>
        public static NavBarItemType ConvertEntityType(EntityType type)
        {
            return Enum.TryParse(type.ToString(), out NavBarItemType item) ? item : NavBarItemType.Contact;
        }

        public static NavBarItemType ConvertEntityType(ItemType type)
        {
            if (type == ItemType.Appointment)
            {
                return NavBarItemType.Calendar;
            }
            return Enum.TryParse(type.ToString(), out NavBarItemType item) ? item : NavBarItemType.Search;
        }
    }
}

namespace PELDEBEX.Client.Framework.Main.Shell.EventArgs
{
    public class ShowNavBarItemArgs : System.EventArgs
    {
        public Main.Shell.Types.NavBarItemType Item { get; }

        public ShowNavBarItemArgs(Main.Shell.Types.NavBarItemType item)
        {
            Item = item;
        }
    }
}

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs
{
    public class SelectItemsArgs : System.EventArgs
    {
        public EntityType EntityType { get; }
        public ItemType ItemType { get; }
        public IList<IEntityItem> Items { get; }
        public Item Item { get; }

        public SelectItemsArgs(EntityType entityType, IList<IEntityItem> items)
        {
            EntityType = entityType;
            Items = items;
        }

        public SelectItemsArgs(EntityType entityType, ItemType itemType, IList<IEntityItem> items, Item item)
        {
            EntityType = entityType;
            ItemType = itemType;
            Items = items;
            Item = item;
        }
    }
}

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems
{
    /// <summary>Entities dragged or copied between panels.</summary>
    [Serializable]
    public class EntityDragItem
    {
        public EntityType EntityType { get; }
        public IEntityItem[] Items { get; }
        public object Source { get; }
        public EntityRelationType RelationType { get; }
        public DragDropAction Action { get; }

        public EntityDragItem(EntityType entityType, IEntityItem[] items, object source, EntityRelationType relationType, DragDropAction action)
        {
            EntityType = entityType;
            Items = items;
            Source = source;
            RelationType = relationType;
            Action = action;
        }
    }
}

namespace PELDEBEX.Client.Framework.DragDrop
{
    public enum EntityRelationType
    {
        Undefine,
        Parent,
        Child
    }

    public enum DragDropAction
    {
        Copy,
        Move,
        Link
    }
}

namespace PELDEBEX.Client.Framework.Roster.EventArgs
{
    public class AddRosterMemberArgs : System.EventArgs
    {
        public IList<ServerCluster.Object.Entity> Entities { get; }

        public AddRosterMemberArgs(IList<ServerCluster.Object.Entity> entities)
        {
            Entities = entities;
        }
    }
}

namespace PELDEBEX.Client.Framework.Map.EventArgs
{
    public class FindLocationEventArgs : System.EventArgs
    {
        public EntityType EntityType { get; }
        public IEntityItem[] Items { get; }
        public PostAddress CurrentAddress { get; }
        public PostAddress[] Addresses { get; }

        public FindLocationEventArgs(EntityType entityType, IEntityItem[] items, PostAddress currentAddress, PostAddress[] addresses)
        {
            EntityType = entityType;
            Items = items;
            CurrentAddress = currentAddress;
            Addresses = addresses;
        }
    }
}

namespace PELDEBEX.Client.Framework.SMS
{
    public class NewBulkSMSEventArgs : System.EventArgs
    {
        public IEntityItem[] Items { get; }

        public NewBulkSMSEventArgs(IEntityItem[] items)
        {
            Items = items;
        }
    }
}
