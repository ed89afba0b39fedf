// Stand-in for the VideoOS.Platform SDK's licence manager. There is no licence server: reserved
// licence information is kept in memory, and saving it activates it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VideoOS.Platform.License
{
    public class LicenseItem
    {
        public bool ItemTrial { get; set; }
    }

    public class LicenseInformation
    {
        public enum CounterMethodEnum
        {
            Static
        }

        public Guid PluginId { get; set; }
        public string LicenseType { get; set; }
        public string Name { get; set; }
        public string CustomData { get; set; }
        public int Counter { get; set; }
        public CounterMethodEnum CounterMethod { get; set; }
        public DateTime Expire { get; set; }
        public bool TrialMode { get; set; }
        public bool IsSiteLicense { get; set; }
        public Collection<LicenseItem> ItemIdentifications { get; set; } = new Collection<LicenseItem>();

        public LicenseInformation Clone()
        {
            LicenseInformation clone = (LicenseInformation)MemberwiseClone();
            clone.ItemIdentifications = new Collection<LicenseItem>(ItemIdentifications.ToList());
            return clone;
        }
    }

    /// <summary>Licence information is kept by plug-in id and licence type, as copies.</summary>
    public class ReservedLicenseManager
    {
        internal readonly Dictionary<(Guid, string), LicenseInformation> Reserved = new Dictionary<(Guid, string), LicenseInformation>();

        public LicenseInformation GetLicenseInformation(Guid pluginId, string licenseType)
        {
            lock (Reserved)
            {
                return Reserved.TryGetValue((pluginId, licenseType), out LicenseInformation information) ? information.Clone() : null;
            }
        }

        public void SaveLicenseInformation(LicenseInformation information)
        {
            lock (Reserved)
            {
                Reserved[(information.PluginId, information.LicenseType)] = information.Clone();
            }
        }
    }

    public class LicenseManager
    {
        private readonly Dictionary<(Guid, string), LicenseInformation> activated = new Dictionary<(Guid, string), LicenseInformation>();

        public ReservedLicenseManager ReservedLicenseManager { get; } = new ReservedLicenseManager();

        /// <summary>Activated licences live in this process only, so there is nothing to reload.</summary>
        public void ReloadActivatedLicense()
        {
        }

        /// <summary>Activates what is reserved.</summary>
        public void Save()
        {
            lock (ReservedLicenseManager.Reserved)
            {
                foreach (var reserved in ReservedLicenseManager.Reserved)
                {
                    activated[reserved.Key] = reserved.Value.Clone();
                }
            }
        }

        public LicenseInformation GetLicense(Guid pluginId, string licenseType)
        {
            lock (ReservedLicenseManager.Reserved)
            {
                return activated.TryGetValue((pluginId, licenseType), out LicenseInformation information) ? information.Clone() : null;
            }
        }
    }
}
