// Stand-in for the VideoOS.Platform SDK's core types and for the host behind them: the environment,
// message delivery, items of the site and the plug-in's stored item configurations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public enum EnvironmentType
    {
        Service,
        Administration,
        SmartClient
    }

    public enum Mode
    {
        ClientLive,
        ClientPlayback
    }

    public enum FolderType
    {
        No,
        SystemDefined,
        UserDefined
    }

    public enum Category
    {
        Text
    }

    public enum ItemsAllowed
    {
        One,
        Many
    }

    public static class Kind
    {
        public static readonly Guid Server = new Guid("5b4a4b8e-3c1e-4f54-9d3c-1a7e7c1f0001");
        public static readonly Guid Folder = new Guid("5b4a4b8e-3c1e-4f54-9d3c-1a7e7c1f0002");
        public static readonly Guid Camera = new Guid("5b4a4b8e-3c1e-4f54-9d3c-1a7e7c1f0003");
    }

    public class ServerId
    {
        public ServerId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    public class FQID
    {
        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectId = objectId;
            FolderType = folderType;
            Kind = kind;
        }

        public ServerId ServerId { get; }
        public Guid ParentId { get; }
        public Guid ObjectId { get; }
        public FolderType FolderType { get; }
        public Guid Kind { get; }
    }

    public class Item
    {
        internal readonly List<Item> Children = new List<Item>();

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; }
        public string Name { get; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public List<Item> GetChildren() => new List<Item>(Children);

        internal Item Copy()
        {
            Item copy = new Item(FQID, Name);
            foreach (KeyValuePair<string, string> property in Properties)
            {
                copy.Properties[property.Key] = property.Value;
            }
            return copy;
        }
    }

    public class EnvironmentManager
    {
        private readonly List<(MessageReceiver receiver, MessageFilter filter)> receivers = new List<(MessageReceiver, MessageFilter)>();

        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        /// <summary>Set by the host that loads the plug-in.</summary>
        public EnvironmentType EnvironmentType { get; set; }

        /// <summary>Set by the host when the client switches between live and playback.</summary>
        public Mode Mode { get; set; }

        public FQID MasterSite => Site.Current.MasterSite;

        public LicenseManager LicenseManager { get; } = new LicenseManager();

        /// <summary>The host logs in to the site that this file describes.</summary>
        public void LoadSite(string path) => Site.Load(path);

        public object RegisterReceiver(MessageReceiver receiver, MessageFilter filter)
        {
            var registration = (receiver, filter);
            lock (receivers)
            {
                receivers.Add(registration);
            }
            return registration;
        }

        public void UnRegisterReceiver(object handle)
        {
            if (handle is ValueTuple<MessageReceiver, MessageFilter> registration)
            {
                lock (receivers)
                {
                    receivers.Remove(registration);
                }
            }
        }

        /// <summary>Delivers the message to every matching receiver before it returns.</summary>
        public void SendMessage(Message message)
        {
            List<(MessageReceiver receiver, MessageFilter filter)> matching;
            lock (receivers)
            {
                matching = receivers.Where(registration => registration.filter.Matches(message)).ToList();
            }
            foreach (var registration in matching)
            {
                registration.receiver(message, null, null);
            }
        }

        /// <summary>Delivers the message on another thread and returns at once.</summary>
        public void PostMessage(Message message)
        {
            Task.Run(() => SendMessage(message));
        }

        public void ExceptionDialog(string source, Exception exception)
        {
            Console.Error.WriteLine(source + ": " + exception);
        }
    }

    /// <summary>
    /// Cameras, folders and servers come from the site. Item configurations are kept in memory per
    /// plug-in, by the item's ObjectId, as copies, so only what is saved is seen again.
    /// </summary>
    public class Configuration
    {
        private readonly Dictionary<Guid, Dictionary<Guid, Item>> stored = new Dictionary<Guid, Dictionary<Guid, Item>>();

        public static Configuration Instance { get; } = new Configuration();

        public Item GetItem(Guid objectId, Guid kind) => Site.Current.FindItem(objectId, kind);

        /// <summary>The top of the tree that holds items of this kind: the recording servers.</summary>
        public List<Item> GetItemsByKind(Guid kind)
        {
            return kind == Kind.Camera ? new List<Item>(Site.Current.RecordingServers) : new List<Item>();
        }

        /// <summary>Stored configurations are always current here, so there is nothing to refresh.</summary>
        public void RefreshConfiguration(Guid pluginId)
        {
        }

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (stored)
            {
                if (!stored.ContainsKey(pluginId))
                {
                    stored[pluginId] = new Dictionary<Guid, Item>();
                }
                stored[pluginId][item.FQID.ObjectId] = item.Copy();
            }
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            lock (stored)
            {
                return stored.TryGetValue(pluginId, out var items) && items.TryGetValue(objectId, out Item item) ? item.Copy() : null;
            }
        }

        /// <summary>The stored items of this kind below the parent, or of any parent when it is null.</summary>
        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            lock (stored)
            {
                if (!stored.TryGetValue(pluginId, out var items))
                {
                    return new List<Item>();
                }
                return items.Values.Where(item => item.FQID.Kind == kind && (parent == null || item.FQID.ParentId == parent.FQID.ObjectId)).Select(item => item.Copy()).ToList();
            }
        }
    }

    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract string Manufacturer { get; }
        public abstract string VersionString { get; }
        public abstract Image Icon { get; }
        public abstract Guid SharedNodeId { get; }
        public abstract List<ItemNode> ItemNodes { get; }
        public abstract List<ViewItemToolbarPlugin> ViewItemToolbarPlugins { get; }
        public abstract List<string> PluginDefinedMessageIds { get; }
        public abstract Collection<LicenseInformation> PluginLicenseRequest { get; }

        public abstract void Init();

        public abstract void Close();
    }

    /// <summary>
    /// A node of the host's administration tree. The host's tree itself is not part of this stand-in.
    /// </summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
            Category category, bool hasItems, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> children)
        {
        }
    }
}
