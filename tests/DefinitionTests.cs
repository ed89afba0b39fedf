/*
 * Checks EvneNorDefinition against the test host: what a new definition loads, how it counts
 * licensed devices, which rights and parts Init sets up in the SmartClient environment, and what
 * Close releases. Each fact starts from a host reset in the constructor, and several reset again
 * to another environment before building a definition. Private members are reached by name through
 * TestHost.Get and TestHost.Call. Init cannot complete here, so InitUpToTheLicenceCheck runs it
 * until its expected failure. The tests then check only what Init had built by that point, and
 * close the definition so that receivers and static managers do not carry over.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using App.Licensing;
using Localization;
using VideoOS.Platform;
using Xunit;

namespace EvneNor.Tests
{
    public class DefinitionTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so this reset runs before each test; facts
        /// that need the SmartClient environment reset a second time.
        /// </summary>
        public DefinitionTests()
        {
            TestHost.Reset(EnvironmentType.Administration);
        }

        /// <summary>
        /// Reads the host's private receivers list by name. Tests compare this count before Init
        /// with the count after Init or Close to see what was registered and what was released.
        /// </summary>
        private static int Receivers() => TestHost.Get<IList>(EnvironmentManager.Instance, "receivers").Count;

        /// <summary>Mono cannot load WPF, so Init stops at its licence check, which names WPF's MessageBox.</summary>
        private static void InitUpToTheLicenceCheck(EvneNorDefinition definition)
        {
            // Assert.Throws fails when Init returns normally or throws another type, and the
            // message check tells the WPF load apart from any other missing file.
            FileNotFoundException stop = Assert.Throws<FileNotFoundException>(() => definition.Init());
            Assert.Contains("PresentationFramework", stop.Message);
        }

        [Fact]
        public void NewDefinitionLoadsItsIdsIconAndLicenceRequest()
        {
            EvneNorDefinition definition = new EvneNorDefinition();
            Assert.Equal(new Guid(StringTable.GetString20()), definition.Id);
            // Six values with six distinct entries means no two of the static ids are equal.
            Assert.Equal(6, new[] { EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, EvneNorDefinition.configItemId,
                EvneNorDefinition.playbackItemId, EvneNorDefinition.sharedItemId, EvneNorDefinition.serverItemId }.Distinct().Count());
            Assert.Equal(StringTable.GetString27(), definition.Name);
            Assert.Equal(StringTable.GetString55(), definition.Manufacturer);
            Assert.Equal(typeof(EvneNorDefinition).Assembly.GetName().Version.ToString(), definition.VersionString);
            Assert.Equal(new Size(16, 16), definition.Icon.Size);
            Assert.Empty(definition.ItemNodes);
            Assert.Empty(definition.ViewItemToolbarPlugins);
            // Nothing is reserved yet, so the request holds one empty entry.
            Assert.Null(Assert.Single(definition.PluginLicenseRequest));
        }

        [Fact]
        public void DeviceCountIsTheActivatedCountOfTheFirstMatchingLicenceEntry()
        {
            EvneNorDefinition definition = new EvneNorDefinition();
            // With the default site, the private count comes out as 4.
            Assert.Equal(4, TestHost.Call(definition, "CloakTotalDevices"));

            // Giving the last licenseOverview entry another type drops the count to -1, the result
            // when no usable count is found.
            TestHost.LoadEditedSite(site => site.Descendants("licenseOverview").Last().SetAttributeValue("type", "Other"));
            Assert.Equal(-1, TestHost.Call(definition, "CloakTotalDevices"));

            // The first matching entry ends the search, even when it holds no number.
            TestHost.LoadEditedSite(site => site.Element("managementServer").AddFirst(
                new XElement("licenseOverview", new XAttribute("type", StringTable.GetString32()), new XAttribute("activated", "none"))));
            // AddFirst puts the new entry ahead of every other child of managementServer, so it is
            // met first; its activated value is not a number, and the count is still -1.
            Assert.Equal(-1, TestHost.Call(definition, "CloakTotalDevices"));
        }

        [Fact]
        public void SmartClientInitReadsTheRightsAndRegistersItsParts()
        {
            // The rights are saved through the page before the definition exists, so Init finds
            // stored values to read.
            TestHost.Reset(EnvironmentType.SmartClient);
            using (MaskingPage page = new MaskingPage())
            {
                // The asserts after Init expect exactly the values saved here for operator, so
                // these must be the settings stored for the logged-in user.
                page.SelectUser("operator");
                page.Check("switchingAllowedToggle", true);
                page.Field<NumericUpDown>("playbackDaysNumeric").Value = 3;
                page.Check("solidColorToggle", true);
                page.Click("SaveUserButton_Click");
            }
            EvneNorDefinition definition = new EvneNorDefinition();
            // Counted after construction and before Init, so the +3 below counts only what Init
            // registers.
            int receivers = Receivers();
            InitUpToTheLicenceCheck(definition);
            try
            {
                // These parts and static managers are asserted after Init has failed, so they must
                // already be set before the licence check is reached.
                Assert.Single(definition.ItemNodes);
                Assert.IsType<RedactionToolbarPlugin>(Assert.Single(definition.ViewItemToolbarPlugins));
                Assert.NotNull(EvneNorDefinition.overlayManager);
                Assert.NotNull(EvneNorDefinition.cameraSettings);
                Assert.NotNull(EvneNorDefinition.cameraSettingsCache);
                UserPermissions rights = EvneNorDefinition.currentRights;
                Assert.True(rights.IsSwitchingRedactionAllowed);
                // 3 is the value saved through the page above, so the rights were read back from
                // storage rather than taken from defaults.
                Assert.Equal(3, rights.NumberOfPlaybackDays);
                Assert.True(rights.IsSolidColor);
                Assert.False(rights.IsPlaybackExportAllowed);
                // The default login is not an administrator; the next fact shows the same with
                // nothing saved.
                Assert.False(rights.IsAdminUser);
                // Its two receivers, and the licence store's, which reading the key registered.
                Assert.Equal(receivers + 3, Receivers());
            }
            finally
            {
                // Close runs even when an assert fails, so the receivers, timer and static
                // managers that Init created do not leak into later tests.
                definition.Close();
            }
        }

        [Fact]
        public void AdministratorsGetAdminRightsAndMayAlwaysSwitch()
        {
            TestHost.Reset(EnvironmentType.SmartClient);
            // GetGeneralSettings is private and returns an object, hence the cast; with nothing
            // saved, the default login gets neither admin nor switching rights.
            UserPermissions rights = (UserPermissions)TestHost.Call(new EvneNorDefinition(), "GetGeneralSettings");
            Assert.False(rights.IsAdminUser);
            Assert.False(rights.IsSwitchingRedactionAllowed);

            // Editing the login sid makes the administrator the logged-in user; a fresh definition
            // is built afterwards so that it reads the edited site.
            TestHost.LoadEditedSite(site => site.Element("login").SetAttributeValue("sid", TestHost.AdministratorSid));
            rights = (UserPermissions)TestHost.Call(new EvneNorDefinition(), "GetGeneralSettings");
            Assert.True(rights.IsAdminUser);
            // Switching is allowed here although no setting enabling it was saved, so
            // administrator status alone grants it.
            Assert.True(rights.IsSwitchingRedactionAllowed);
        }

        [Fact]
        public void CloseReleasesReceiversTimerSessionsAndTheLicenceStore()
        {
            TestHost.Reset(EnvironmentType.SmartClient);
            EvneNorDefinition definition = new EvneNorDefinition();
            int receivers = Receivers();
            InitUpToTheLicenceCheck(definition);
            // Kept in a local so that its detector can still be checked once Close has run.
            RedactionManager manager = EvneNorDefinition.overlayManager;

            definition.Close();
            // The count is back to its value before Init, so Close unregisters every receiver that
            // Init registered, including the licence store's.
            Assert.Equal(receivers, Receivers());
            Assert.Empty(definition.ItemNodes);
            Assert.Empty(definition.ViewItemToolbarPlugins);
            Assert.False(TestHost.Get<System.Timers.Timer>(definition, "licenseTimer").Enabled);
            // The detector is a private field of the manager and is read by name.
            Assert.True(TestHost.Get<ObjectDetector>(manager, "detector").IsStopped);
        }
    }
}
