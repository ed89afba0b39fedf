// Stand-in for the VideoOS.Platform SDK's configuration items: the management server, its licence
// overview and its roles with their users, built from the site on each construction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VideoOS.Platform.ConfigurationItems
{
    public interface IConfigurationChildItem
    {
        string Name { get; }
    }

    public class ManagementServer : IConfigurationChildItem
    {
        /// <summary>
        /// This stub ignores the managementServer argument and always reads the site's one
        /// management server, unlike the VideoOS.Platform SDK, which loads the server that the FQID
        /// names.
        /// </summary>
        public ManagementServer(FQID managementServer)
        {
            XElement server = Site.Current.ManagementServer;
            Id = Site.Id(server);
            Name = (string)server.Attribute("name");
            LicenseInformationFolder = new LicenseInformationFolder(server);
        }

        public Guid Id { get; }
        public string Name { get; }
        public LicenseInformationFolder LicenseInformationFolder { get; }
        public RoleFolder RoleFolder { get; } = new RoleFolder();
    }

    public class LicenseInformationFolder
    {
        internal LicenseInformationFolder(XElement server)
        {
            LicenseInformations = new List<LicenseInformation> { new LicenseInformation(server) };
        }

        public ICollection<LicenseInformation> LicenseInformations { get; }
    }

    /// <summary>The site's licence: its software licence code and what it has activated.</summary>
    public class LicenseInformation
    {
        internal LicenseInformation(XElement server)
        {
            Slc = (string)server.Attribute("slc");
            LicenseOverviewAllFolder = new LicenseOverviewAllFolder(server);
        }

        public string Slc { get; }
        public LicenseOverviewAllFolder LicenseOverviewAllFolder { get; }
    }

    public class LicenseOverviewAllFolder
    {
        internal LicenseOverviewAllFolder(XElement server)
        {
            LicenseOverviewAllChildItems = server.Elements("licenseOverview").Select(entry => new LicenseOverviewAllChildItem
            {
                LicenseType = (string)entry.Attribute("type"),
                Activated = (string)entry.Attribute("activated")
            }).ToList();
        }

        public ICollection<LicenseOverviewAllChildItem> LicenseOverviewAllChildItems { get; }
    }

    public class LicenseOverviewAllChildItem
    {
        public string LicenseType { get; internal set; }
        public string Activated { get; internal set; }
    }

    public class RoleFolder
    {
        public ICollection<Role> Roles { get; } = Site.Current.Roles.Select(role => new Role(role)).ToList();
    }

    public class Role
    {
        internal Role(XElement role)
        {
            Id = (string)role.Attribute("id");
            DisplayName = (string)role.Attribute("name");
            RoleType = (string)role.Attribute("type");
            UserFolder = new UserFolder(role);
        }

        public string Id { get; }
        public string DisplayName { get; }
        public string RoleType { get; }
        public UserFolder UserFolder { get; }
    }

    public class UserFolder
    {
        internal UserFolder(XElement role)
        {
            Users = role.Elements("user").Select(user => new User(user)).ToList();
        }

        public ICollection<User> Users { get; }
    }

    public class User
    {
        internal User(XElement user)
        {
            Sid = (string)user.Attribute("sid");
            AccountName = (string)user.Attribute("account");
            Domain = (string)user.Attribute("domain");
            IdentityType = (string)user.Attribute("identityType");
            ServerId = Site.Current.MasterSite.ServerId;
        }

        public string Sid { get; }
        public string AccountName { get; }
        public string Domain { get; }
        public string IdentityType { get; }
        public ServerId ServerId { get; }
    }
}
