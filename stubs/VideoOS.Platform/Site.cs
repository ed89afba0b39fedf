// Stand-in for the video management system's servers: the one site that this VideoOS.Platform
// stand-in serves, read from an XML file (site.xml beside this assembly, or the file that the
// environment variable VIDEOOS_SITE names).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform
{
    internal class Site
    {
        private static readonly object loadLock = new object();
        private static Site current;

        private readonly string folder;
        private readonly Dictionary<Guid, XElement> cameras = new Dictionary<Guid, XElement>();

        internal static Site Current
        {
            get
            {
                lock (loadLock)
                {
                    return current ?? (current = new Site(Environment.GetEnvironmentVariable("VIDEOOS_SITE")
                        ?? Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "site.xml")));
                }
            }
        }

        internal static void Load(string path)
        {
            lock (loadLock)
            {
                current = new Site(path);
            }
        }

        internal XElement ManagementServer { get; }
        internal FQID MasterSite { get; }
        internal string LoginSid { get; }
        internal List<XElement> Roles { get; }
        internal List<Item> RecordingServers { get; } = new List<Item>();

        private Site(string path)
        {
            folder = Path.GetDirectoryName(Path.GetFullPath(path));
            XElement site = XElement.Load(path);
            ManagementServer = site.Element("managementServer");
            MasterSite = new FQID(new ServerId(Id(ManagementServer)), Guid.Empty, Id(ManagementServer), FolderType.No, Kind.Server);
            LoginSid = (string)site.Element("login").Attribute("sid");
            Roles = site.Elements("role").ToList();
            foreach (XElement server in site.Elements("recordingServer"))
            {
                RecordingServers.Add(ToItem(server, new ServerId(Id(server)), Guid.Empty));
            }
        }

        internal static Guid Id(XElement element) => new Guid((string)element.Attribute("id"));

        /// <summary>
        /// Recording servers hold folders, folders hold cameras; every item carries its recording
        /// server's id.
        /// </summary>
        private Item ToItem(XElement element, ServerId serverId, Guid parentId)
        {
            Guid kind = Kind.Camera;
            FolderType folderType = FolderType.No;
            if (element.Name == "recordingServer")
            {
                kind = Kind.Server;
                folderType = FolderType.SystemDefined;
            }
            else if (element.Name == "folder")
            {
                kind = Kind.Folder;
                folderType = FolderType.UserDefined;
            }
            else
            {
                cameras[Id(element)] = element;
            }
            Item item = new Item(new FQID(serverId, parentId, Id(element), folderType, kind), (string)element.Attribute("name"));
            foreach (XElement child in element.Elements())
            {
                item.Children.Add(ToItem(child, serverId, item.FQID.ObjectId));
            }
            return item;
        }

        internal Item FindItem(Guid objectId, Guid kind)
        {
            return AllItems(RecordingServers).FirstOrDefault(item => item.FQID.ObjectId == objectId && item.FQID.Kind == kind);
        }

        private static IEnumerable<Item> AllItems(IEnumerable<Item> items)
        {
            return items.SelectMany(item => new[] { item }.Concat(AllItems(item.Children)));
        }

        /// <summary>
        /// The camera's picture, copied so that the file stays free; null for a camera without one,
        /// which is offline and sends nothing.
        /// </summary>
        internal Bitmap LoadPicture(Guid cameraId)
        {
            string picture = (string)cameras[cameraId].Attribute("picture");
            if (picture == null)
            {
                return null;
            }
            using (Bitmap file = new Bitmap(Path.Combine(folder, picture)))
            {
                return new Bitmap(file);
            }
        }

        /// <summary>
        /// Each camera records without a break for the retention days of its recording server.
        /// </summary>
        internal int RetentionDays(Guid cameraId)
        {
            return (int)cameras[cameraId].Ancestors("recordingServer").First().Attribute("retentionDays");
        }

        internal IEnumerable<XElement> RolesOf(string sid)
        {
            return Roles.Where(role => role.Elements("user").Any(user => (string)user.Attribute("sid") == sid));
        }

        internal bool MayView(string sid, Guid cameraId)
        {
            return RolesOf(sid).Any(role => role.Elements("camera").Any(camera => Id(camera) == cameraId));
        }
    }
}
