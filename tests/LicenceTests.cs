/*
 * Exercises the licence code in two layers. LicenseNative derives serial and trial keys from the
 * machine id and serial number it was given, and verifies an offline key. LicenseStore writes the
 * key, counter, expiry and item list into the host's reserved licence manager. Each fact starts
 * from a host reset in the Administration environment, and Reserved reads back the stored entry
 * under the plug-in id and configuration key so that tests can check what LicenseStore wrote.
 */
using System;
using System.Collections.ObjectModel;
using App.Licensing;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;
using Xunit;

namespace EvneNor.Tests
{
    public class LicenceTests
    {
        public LicenceTests()
        {
            TestHost.Reset(EnvironmentType.Administration);
        }

        private static LicenseInformation Reserved()
        {
            return EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.GetLicenseInformation(EvneNorDefinition.pluginId, EvneNorDefinition.configPropertyKey);
        }

        [Fact]
        public void SerialAndTrialKeysDependOnTheMachineTheServerAndTheDays()
        {
            // Keys are only compared, never given fixed values: each input is changed once and
            // then put back.
            LicenseNative.SetMachineUuid("machine-1");
            LicenseNative.SetSerialNumber("ms-1");
            string serial = LicenseNative.GetSerialKey();
            string trial = LicenseNative.GetTrialKey(30);
            Assert.NotEqual(serial, trial);
            Assert.NotEqual(trial, LicenseNative.GetTrialKey(60));
            LicenseNative.SetMachineUuid("machine-2");
            Assert.NotEqual(serial, LicenseNative.GetSerialKey());
            LicenseNative.SetMachineUuid("machine-1");
            LicenseNative.SetSerialNumber("ms-2");
            Assert.NotEqual(serial, LicenseNative.GetSerialKey());
            LicenseNative.SetSerialNumber("ms-1");
            // Restoring both inputs reproduces the first key, so the serial key is repeatable for
            // the same machine id and serial number.
            Assert.Equal(serial, LicenseNative.GetSerialKey());
        }

        [Fact]
        public void TheLicenceCheckRefusesWhateverKeyWasSet()
        {
            LicenseNative.SetMachineUuid("machine-1");
            LicenseNative.SetSerialNumber("ms-1");
            // The genuine serial and trial keys are refused just like an arbitrary string.
            foreach (string key in new[] { LicenseNative.GetSerialKey(), LicenseNative.GetTrialKey(30), "any key" })
            {
                LicenseNative.SetOfflineLicenseKey(key);
                // Every output starts at 7, so the assert below shows that VerifyLicense overwrote
                // each one with 0 instead of leaving it unchanged.
                int items = 7, year = 7, month = 7, day = 7, licensed = 7;
                Assert.False(LicenseNative.VerifyLicense(ref items, ref year, ref month, ref day, ref licensed));
                Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { items, year, month, day, licensed });
            }
        }

        [Fact]
        public void AnUpdatedLicenceGivesItsKeyAndItemCount()
        {
            // The asserts show how the arguments map: 8 becomes the reserved counter, "KEY-8" the
            // key, and 5 the device total.
            LicenseStore.UpdateLicense(new DateTime(2027, 1, 1), 8, false, "KEY-8", 5);
            Assert.Equal("KEY-8", LicenseStore.GetLicenseKey());
            Assert.Equal(5, LicenseStore.GetTotalMilestoneDevices());
            LicenseInformation stored = Reserved();
            Assert.Equal(8, stored.Counter);
            Assert.Equal(new DateTime(2027, 1, 1), stored.Expire);
            Assert.Equal(StringTable.GetString165(), stored.Name);
            // The stored entry takes its name from the string table and uses a static counter.
            Assert.Equal(LicenseInformation.CounterMethodEnum.Static, stored.CounterMethod);

            // UpdateItemCount changes only the device total; the check after the zero case shows
            // the key still held in the entry's CustomData.
            LicenseStore.UpdateItemCount(1);
            Assert.Equal(1, LicenseStore.GetTotalMilestoneDevices());
            // Zero leaves the list empty.
            LicenseStore.UpdateItemCount(0);
            Assert.Equal(0, LicenseStore.GetTotalMilestoneDevices());
            // CustomData is where the reserved entry keeps the key.
            Assert.Equal("KEY-8", Reserved().CustomData);
        }

        [Fact]
        public void ALicenceChangeTakesTheNewLicenceButKeepsTheLocalItemList()
        {
            LicenseStore.UpdateLicense(new DateTime(2027, 1, 1), 8, false, "OLD", 5);
            Assert.Equal("OLD", LicenseStore.GetLicenseKey());
            // The host activates a changed licence without items, then tells the plug-in.
            LicenseInformation changed = Reserved();
            // Mimics the host: the key in CustomData is replaced, the items are emptied, the entry
            // is saved through the reserved manager and then the licence manager, and finally the
            // change message is sent.
            changed.CustomData = "NEW";
            changed.ItemIdentifications = new Collection<LicenseItem>();
            EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.SaveLicenseInformation(changed);
            EnvironmentManager.Instance.LicenseManager.Save();
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.LicenseChangedIndication));

            // The new key shows at once, while the device total stays 5 although the host's entry
            // now holds no items.
            Assert.Equal("NEW", LicenseStore.GetLicenseKey());
            Assert.Equal(5, LicenseStore.GetTotalMilestoneDevices());
        }
    }
}
