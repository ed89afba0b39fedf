/*
 * Holds a static cache of the plugin's reserved license information from the platform license
 * manager. Init registers a handler for license-change notices and loads the cache, and the two
 * getters call Init first if it has not run. UpdateItemCount, GetTotalMilestoneDevices and
 * UpdateLicense re-read the reserved record on every call and overwrite the cache. The two writers
 * save the reserved record and then call LicenseManager.Save to persist it. The change handler
 * carries the cached item list over into the new license.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using EvneNor;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace App.Licensing
{
    internal class LicenseStore
    {

        /// <summary>
        /// Shared by every method. It is null when the platform has no reserved record for this
        /// plugin and key.
        /// </summary>
        private static LicenseInformation licenseInformation;
        /// <summary>
        /// Set once Init has run. Close does not reset it, so later getters do not initialize
        /// again.
        /// </summary>
        private static bool isLicenseInformationInitialized = false;

        /// <summary>
        /// The handle from RegisterReceiver, which Close needs to unregister the handler.
        /// </summary>
        private static object receiver;


        internal static void Init()
        {
            // The receiver is registered before the first read, so a change notice arriving
            // afterwards refreshes the cache.
            receiver =
                EnvironmentManager.Instance.RegisterReceiver(new MessageReceiver(LicenseChangedIndication), new MessageIdFilter(MessageId.System.LicenseChangedIndication));
            licenseInformation = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
            isLicenseInformationInitialized = true;
        }

        internal static void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(receiver);
        }

        internal static Collection<LicenseInformation> GetLicenseInformations()
        {
            if (isLicenseInformationInitialized == false)
            {
                LicenseStore.Init();
            }
            // Always a single-element collection, and that element may be null.
            return new Collection<LicenseInformation>() { licenseInformation };
        }

        internal static string GetLicenseKey()
        {
            // Null is returned when no license record exists. Otherwise the result is the record's
            // CustomData, which the detail control shows as the key.
            string customData = null;
            if (isLicenseInformationInitialized == false)
            {
                LicenseStore.Init();
            }
            if (licenseInformation != null)
                customData = licenseInformation.CustomData;
            return customData;
        }

        /// <summary>
        /// Replaces the item list with itemCount references to one shared LicenseItem that has
        /// ItemTrial false. For example, 3 gives three entries for the same object, and 0 or a
        /// negative value gives an empty list. Nothing is saved when no reserved record exists.
        /// </summary>
        internal static void UpdateItemCount(int itemCount)
        {
            licenseInformation = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
            if (licenseInformation != null)
            {
                Collection<LicenseItem> licenseItemCollection = new Collection<LicenseItem>();
                LicenseItem licenseItem = new LicenseItem();
                licenseItem.ItemTrial = false;
                if (itemCount > 0)
                {
                    licenseItemCollection = new Collection<LicenseItem>(Enumerable.Repeat(licenseItem, itemCount).ToList());
                }
                licenseInformation.ItemIdentifications = licenseItemCollection;
                // The reserved record is saved first, and LicenseManager.Save then persists it.
                EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(licenseInformation);
                EnvironmentManager.Instance.LicenseManager.Save();
            }
        }
        /// <summary>
        /// Also refreshes the cache. The result is the number of item identifications, or 0 when no
        /// record exists.
        /// </summary>
        internal static int GetTotalMilestoneDevices()
        {
            int deviceCount = 0;
            licenseInformation = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
            if (licenseInformation != null)
            {
                return licenseInformation.ItemIdentifications.Count;
            }
            return deviceCount;
        }

        /// <summary>
        /// Builds a whole new record rather than editing the old one. Counter takes deviceCount,
        /// while the item list size comes from milestoneIdCount. For example, 10 and 4 give Counter
        /// 10 with four identical items. The counter is static and the license is never a site
        /// license.
        /// </summary>
        internal static void UpdateLicense(DateTime expiryDateUtc, int deviceCount, bool trialMode, string customData, int milestoneIdCount)
        {
            licenseInformation = EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
            Collection<LicenseItem> licenseItemCollection = new Collection<LicenseItem>();
            LicenseItem licenseItem = new LicenseItem();
            licenseItem.ItemTrial = false;
            if (milestoneIdCount > 0)
            {
                licenseItemCollection = new Collection<LicenseItem>(Enumerable.Repeat(licenseItem, milestoneIdCount).ToList());
            }
            licenseInformation = new LicenseInformation
            {
                PluginId = EvneNorDefinition.pluginId,
                Counter = deviceCount,
                CustomData = customData,
                LicenseType = EvneNorDefinition.configPropertyKey,
                Name = StringTable.GetString165(),
                Expire = expiryDateUtc,
                TrialMode = trialMode,
                IsSiteLicense = false,
                ItemIdentifications = licenseItemCollection,
                CounterMethod = LicenseInformation.CounterMethodEnum.Static
            };
            EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(licenseInformation);
            EnvironmentManager.Instance.LicenseManager.Save();
        }

        /// <summary>
        /// Reads the current license with GetLicense and keeps the cached item list in place of the
        /// incoming one. It then caches a clone and saves it as reserved, without calling
        /// LicenseManager.Save. A null license leaves the cache unchanged, and the handler always
        /// returns null.
        /// </summary>
        static object LicenseChangedIndication(Message message, FQID destination, FQID source)
        {
            LicenseInformation newValue = EnvironmentManager.Instance.LicenseManager.GetLicense(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
            if (newValue != null)
            {
                if (LicenseStore.licenseInformation != null)
                {
                    newValue.ItemIdentifications = LicenseStore.licenseInformation.ItemIdentifications;
                }
                LicenseStore.licenseInformation = newValue.Clone();
                EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(LicenseStore.licenseInformation);
            }
            return null;
        }
    }
}
