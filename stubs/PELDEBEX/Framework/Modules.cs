// Stand-in for the host client's framework (PELDEBEX.Client.Framework): the module registry,
// modules that take actions by key, and the routing of actions to live modules or to the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Framework.Attributes;

namespace PELDEBEX.Client.Framework.Attributes
{
    /// <summary>Marks a class as a module the host can create by this id.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleAttribute : Attribute
    {
        public string Id { get; }
        public bool AllowMultipleInstances { get; set; }

        public ModuleAttribute(string id)
        {
            Id = id;
        }
    }
}

namespace PELDEBEX.Client.Framework
{
    public delegate EventArgs ActionModuleHandler(string key, object sender, EventArgs e);

    public delegate EventArgs EventModuleHandler(string key, object sender, EventArgs e);

    public enum StandardKeys
    {
        ViewItem,
        EditItem,
        NewItem
    }

    public interface IModule
    {
        string RegistryId { get; set; }
        string InstanceId { get; set; }
        bool SupportsAction(string key);
        EventArgs PerformAction(string key, object sender, EventArgs e);
        EventArgs PerformAction<T, TKey>(TKey key, object sender, EventArgs e);
        void ShowUI(bool modal, Control parent, bool activate = false);
    }

    /// <summary>
    /// Handles what modules share: the action table (AddSupportedAction, PerformAction), the
    /// event table, showing the module, and its ids.
    /// </summary>
    public class ActionTable
    {
        private readonly Dictionary<string, ActionModuleHandler> _handlers = new Dictionary<string, ActionModuleHandler>();

        public void Add(string key, ActionModuleHandler handler)
        {
            _handlers[key] = handler;
        }

        public void Remove(string key)
        {
            _handlers.Remove(key);
        }

        public bool Contains(string key)
        {
            return key != null && _handlers.ContainsKey(key);
        }

        public EventArgs Perform(string key, object sender, EventArgs e)
        {
            if (!Contains(key))
            {
                throw new NotSupportedException("Action not supported: " + key);
            }
            return _handlers[key](key, sender, e);
        }
    }

    public abstract class BaseUserControl : XtraUserControl, IModule
    {
        private readonly ActionTable _actions = new ActionTable();

        public string RegistryId { get; set; }
        public string InstanceId { get; set; }

        protected BaseUserControl()
        {
            RegistryId = GetType().GetCustomAttribute<ModuleAttribute>()?.Id;
        }

        public abstract void RegisterHandlers();

        protected virtual void DisposeModule()
        {
        }

        protected void AddSupportedAction(string key, ActionModuleHandler handler, bool asynchronous = false)
        {
            _actions.Add(key, handler);
        }

        public bool SupportsAction(string key)
        {
            return _actions.Contains(key);
        }

        public EventArgs PerformAction(string key, object sender, EventArgs e)
        {
            return _actions.Perform(key, sender, e);
        }

        public EventArgs PerformAction<T, TKey>(TKey key, object sender, EventArgs e)
        {
            return _actions.Perform(key.ToString(), sender, e);
        }

        /// <summary>Docks the module into parent, or shows it in a window of its own.</summary>
        public void ShowUI(bool modal, Control parent, bool activate = false)
        {
            if (parent != null)
            {
                Dock = DockStyle.Fill;
                parent.Controls.Add(this);
                return;
            }
            Form form = new Form { Text = Text, Size = Size };
            Dock = DockStyle.Fill;
            form.Controls.Add(this);
            if (modal)
            {
                form.ShowDialog();
            }
            else
            {
                form.Show();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeModule();
                ModuleInfoCollection.InstanceOf().Forget(this);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A registered module id: creates its modules and keeps the live ones.</summary>
    public class ModuleInfo
    {
        private readonly List<IModule> _instances = new List<IModule>();

        public string Id { get; }
        public Type ModuleType { get; }

        public ModuleInfo(string id, Type moduleType)
        {
            Id = id;
            ModuleType = moduleType;
        }

        public IList<IModule> Instances
        {
            get { return _instances; }
        }

        /// <summary>The first live module of this id, or null.</summary>
        public IModule PrimaryModule
        {
            get { return _instances.FirstOrDefault() ?? (ModuleType == typeof(HostModule) ? CreateModule() : null); }
        }

        public IModule CreateModule()
        {
            return CreateModule(null, false);
        }

        public IModule CreateModule(bool primary)
        {
            return CreateModule(null, primary);
        }

        public IModule CreateModule(object owner)
        {
            return CreateModule(owner, false);
        }

        public IModule CreateModule(object owner, bool primary)
        {
            IModule module = ModuleType == typeof(HostModule)
                ? new HostModule(Id)
                : (IModule)Activator.CreateInstance(ModuleType);
            module.RegistryId = Id;
            if (primary)
            {
                _instances.Insert(0, module);
            }
            else
            {
                _instances.Add(module);
            }
            return module;
        }

        internal void Forget(IModule module)
        {
            _instances.Remove(module);
        }
    }

    public class ModuleInfoCollection
    {
        private static ModuleInfoCollection s_instance;
        private static IModule s_defaultModule;
        private readonly Dictionary<string, ModuleInfo> _modules = new Dictionary<string, ModuleInfo>();

        /// <summary>The host's own modules are registered from the start.</summary>
        private ModuleInfoCollection()
        {
            Register(typeof(Email.Preview.EmailPreview));
        }

        public static ModuleInfoCollection InstanceOf()
        {
            return s_instance ?? (s_instance = new ModuleInfoCollection());
        }

        /// <summary>The host's default module, which carries the events all modules share.</summary>
        public static DefaultModule DefaultModule
        {
            get { return (DefaultModule)(s_defaultModule ?? (s_defaultModule = new DefaultModule())); }
        }

        /// <summary>
        /// The module registered under id. An id nothing registered belongs to a host part that is
        /// not in this project: its modules are host stand-ins that log what they are sent.
        /// </summary>
        public ModuleInfo this[string id]
        {
            get
            {
                if (!_modules.TryGetValue(id, out ModuleInfo info))
                {
                    info = new ModuleInfo(id, typeof(HostModule));
                    _modules.Add(id, info);
                }
                return info;
            }
        }

        /// <summary>Registers a module class under the id of its [Module] attribute.</summary>
        public void Register(Type moduleType)
        {
            ModuleAttribute attribute = moduleType.GetCustomAttribute<ModuleAttribute>();
            if (attribute == null)
            {
                throw new ArgumentException(moduleType.Name + " has no [Module] attribute.");
            }
            Register(attribute.Id, moduleType);
        }

        public void Register(string id, Type moduleType)
        {
            _modules[id] = new ModuleInfo(id, moduleType);
        }

        public bool IsRegistered(string id)
        {
            return _modules.ContainsKey(id) && _modules[id].ModuleType != typeof(HostModule);
        }

        /// <summary>Every live module, registered or host stand-in.</summary>
        public IEnumerable<IModule> LiveModules
        {
            get { return _modules.Values.SelectMany(m => m.Instances).ToList(); }
        }

        internal void Forget(IModule module)
        {
            foreach (ModuleInfo info in _modules.Values)
            {
                info.Forget(module);
            }
        }
    }

    /// <summary>The host's default module: a table of events that other modules subscribe to.</summary>
    public class DefaultModule : HostModule
    {
        private readonly Dictionary<string, List<EventModuleHandler>> _events = new Dictionary<string, List<EventModuleHandler>>();

        public DefaultModule() : base("Default.Modules.Default")
        {
        }

        public void AddSupportedEvent(string key, EventModuleHandler handler)
        {
            if (!_events.TryGetValue(key, out List<EventModuleHandler> list))
            {
                _events[key] = list = new List<EventModuleHandler>();
            }
            list.Add(handler);
        }

        public void RemoveSupportedEvent(string key, EventModuleHandler handler)
        {
            if (_events.TryGetValue(key, out List<EventModuleHandler> list))
            {
                list.Remove(handler);
            }
        }

        public void RaiseEvent(string key, object sender, EventArgs e)
        {
            if (_events.TryGetValue(key, out List<EventModuleHandler> list))
            {
                foreach (EventModuleHandler handler in list.ToList())
                {
                    handler(key, sender, e);
                }
            }
        }
    }

    /// <summary>
    /// A host part that is not in this project (record editors, panels, nav bar, tasker...): it
    /// takes every action and writes it into the host log.
    /// </summary>
    public class HostModule : IModule
    {
        public string RegistryId { get; set; }
        public string InstanceId { get; set; }

        public HostModule(string moduleId)
        {
            RegistryId = moduleId;
        }

        public bool SupportsAction(string key)
        {
            return true;
        }

        public EventArgs PerformAction(string key, object sender, EventArgs e)
        {
            HostLog.Write(RegistryId, key, e);
            return null;
        }

        public EventArgs PerformAction<T, TKey>(TKey key, object sender, EventArgs e)
        {
            return PerformAction(key.ToString(), sender, e);
        }

        public void ShowUI(bool modal, Control parent, bool activate = false)
        {
            HostLog.Write(RegistryId, "ShowUI", null);
        }
    }
}
