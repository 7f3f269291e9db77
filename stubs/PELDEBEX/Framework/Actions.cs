// Stand-in for the host client's framework (PELDEBEX.Client.Framework): action routing, the
// action/module id catalogs, and the host log where actions for host parts not in this project land.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELDEBEX.Client.Framework
{
    /// <summary>Host parts an action can be addressed to.</summary>
    public enum ActionType
    {
        BusinessPanel,
        Calendar,
        Email,
        EmployeePanel,
        Entity,
        Invoice,
        InvoicePanel,
        Navigate,
        Opportunity,
        OpportunityPanel,
        Phone,
        PhonePanel,
        Quote,
        QuotePanel,
        Roster,
        RosterPanel,
        Search,
        SetTasker,
        ShowNavBarItem,
        SMSBulk,
        SMSPanel,
        TaskPanel,
        Ticket,
        TicketPanel,
        User,
        WaybillPanel
    }

    /// <summary>Action keys.</summary>
    public static class ActionId
    {
        public const string Add = "Action.Add";
        public const string AddMessageBox = "Action.AddMessageBox";
        public const string AdvancedSearch = "Action.AdvancedSearch";
        public const string Clear = "Action.Clear";
        public const string Load = "Action.Load";
        public const string Loading = "Action.Loading";
        public const string Location = "Action.Location";
        public const string Open = "Action.Open";
        public const string OpenBulkSMS = "Action.OpenBulkSMS";
        public const string Search = "Action.Search";
        public const string SearchTextUpdated = "Action.SearchTextUpdated";
        public const string Select = "Action.Select";
        public const string SelectItems = "Action.SelectItems";
        public const string SelectUser = "Action.SelectUser";
        public const string Show = "Action.Show";
        public const string Tasker = "Action.Tasker";
        public const string Update = "Action.Update";
        public const string View = "Action.View";
        public const string ViewAppointment = "Action.ViewAppointment";
        public const string ViewNote = "Action.ViewNote";
    }

    /// <summary>Ids of host modules.</summary>
    public static class ModuleId
    {
        public const string EmailPreview = "Email.Preview.Modules.EmailPreview";
        public const string NoteManager = "Note.Modules.NoteManager";
        public const string TaskManager = "Task.Modules.TaskManager";
    }

    public static class CoreModule
    {
        public const string DEFAULT_INSTANCE = "Default";
    }

    /// <summary>
    /// Sends an action to the live module that handles its key (of the given module id and
    /// instance, where named); what no live module of this project handles reaches the host log.
    /// </summary>
    public static class Actions
    {
        public static EventArgs PerformAction(ActionType type, string key, object sender, EventArgs e)
        {
            IModule module = ModuleInfoCollection.InstanceOf().LiveModules
                .FirstOrDefault(m => !(m is HostModule) && m.SupportsAction(key));
            if (module != null)
            {
                return module.PerformAction(key, sender, e);
            }
            HostLog.Write(type.ToString(), key, e);
            return null;
        }

        public static EventArgs PerformAction(string moduleId, string key, object sender, EventArgs e)
        {
            return PerformAction(moduleId, null, key, sender, e);
        }

        public static EventArgs PerformAction(string moduleId, string instanceId, string key, object sender, EventArgs e)
        {
            IModule module = ModuleInfoCollection.InstanceOf()[moduleId].Instances
                .FirstOrDefault(m => (instanceId == null || m.InstanceId == instanceId) && m.SupportsAction(key));
            if (module != null)
            {
                return module.PerformAction(key, sender, e);
            }
            HostLog.Write(moduleId + (instanceId == null ? "" : "/" + instanceId), key, e);
            return null;
        }
    }

    /// <summary>Item actions the host carries out.</summary>
    public static class ItemAction
    {
        /// <summary>Starts the task template for the items: a host part, so it reaches the host log.</summary>
        public static void TaskTemplate(IList<Business.IEntityItem> items)
        {
            HostLog.Write("TaskTemplate", "Start", new Business.MultiEntityArgs(items.ToArray()));
        }
    }

    /// <summary>The host's log of actions addressed to host parts that are not in this project.</summary>
    public static class HostLog
    {
        private static readonly List<string> s_entries = new List<string>();

        public static event Action<string> EntryAdded;

        public static IList<string> Entries
        {
            get { return s_entries; }
        }

        /// <summary>Writes target, key and the types and ids the args carry.</summary>
        public static void Write(string target, string key, EventArgs e)
        {
            string entry = target + " <- " + key + (e == null ? "" : " " + Describe(e));
            s_entries.Add(entry);
            EntryAdded?.Invoke(entry);
        }

        private static string Describe(EventArgs e)
        {
            List<string> parts = new List<string>();
            foreach (PropertyInfo property in e.GetType().GetProperties())
            {
                object value = property.GetValue(e);
                parts.Add(property.Name + "=" + DescribeValue(value));
            }
            return e.GetType().Name + "(" + string.Join(", ", parts) + ")";
        }

        private static string DescribeValue(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string || value.GetType().IsPrimitive || value is Guid || value is Enum || value is DateTime)
            {
                return value.ToString();
            }
            if (value is System.Collections.IEnumerable items)
            {
                return "[" + string.Join("; ", items.Cast<object>().Select(DescribeValue)) + "]";
            }
            PropertyInfo type = value.GetType().GetProperty("EntityType") ?? value.GetType().GetProperty("ItemType");
            PropertyInfo id = value.GetType().GetProperty("Id") ?? value.GetType().GetProperty("ItemId");
            if (type != null && id != null)
            {
                return type.GetValue(value) + ":" + id.GetValue(value);
            }
            return value.ToString();
        }
    }
}
