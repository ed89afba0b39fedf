/*
 * Tests the licence detail page. Open builds the page through LicenseDetailItemManager and shows
 * it on a form. The page's Load fills the key box and a status label, whose text and colour follow
 * the static EvneNorDefinition.licenseState. A test therefore stores a key or sets that state
 * before calling Open. Validating sends the trimmed key out as a refresh message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Licensing;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;

namespace EvneNor.Tests
{
    public class LicensePageTests
    {
        public LicensePageTests()
        {
            TestHost.Reset(EnvironmentType.Administration);
        }

        /// <summary>Opens the licence page as the Management Client does; its Load shows the stored key.</summary>
        private static Form Open(out LicenseDetailControl page)
        {
            page = (LicenseDetailControl)new LicenseDetailItemManager(EvneNorDefinition.playbackItemId, "serial", 4).GenerateDetailUserControl();
            Form window = new Form();
            window.Controls.Add(page);
            // Load runs when the shown window creates the control, so the fields are filled only
            // after this call.
            window.Show();
            return window;
        }

        [Fact]
        public void OnOpenTheStoredKeyAndTheStatusOfTheLicenceStateAreShown()
        {
            LicenseStore.UpdateLicense(new DateTime(2027, 1, 1), 4, false, "KEY-1234", 4);
            // Only state 1 is shown in green; states 0, 2 and 3 each have their own text, shown in
            // red.
            var states = new[] { (1, StringTable.GetString150(), Color.Green), (2, StringTable.GetString151(), Color.Red),
                (0, StringTable.GetString149(), Color.Red), (3, StringTable.GetString152(), Color.Red) };
            foreach (var (state, status, colour) in states)
            {
                // Set before each Open because Load reads it; the using block closes the window
                // before the next state is tried.
                EvneNorDefinition.licenseState = state;
                using (Open(out LicenseDetailControl page))
                {
                    Assert.Equal("KEY-1234", TestHost.Get<RichTextBox>(page, "txtInformation").Text);
                    Label label = TestHost.Get<Label>(page, "lblLicenseStatus");
                    Assert.Equal(status, label.Text);
                    Assert.Equal(colour, label.ForeColor);
                }
            }
        }

        [Fact]
        public void WithoutAKeyNoStatusIsShownAndValidatingSendsTheTrimmedKey()
        {
            string sent = null;
            // The receiver keeps the Data of each refresh message, so the test can see what the
            // page sent.
            object receiver = EnvironmentManager.Instance.RegisterReceiver((message, destination, sender) => sent = (string)message.Data,
                new MessageIdFilter(EvneNorDefinition.refreshMessageId));
            try
            {
                using (Open(out LicenseDetailControl page))
                {
                    Label label = TestHost.Get<Label>(page, "lblLicenseStatus");
                    // No key has been stored in this test, so the box is empty and the no-key
                    // status shows in red.
                    Assert.Equal(string.Empty, TestHost.Get<RichTextBox>(page, "txtInformation").Text);
                    Assert.Equal(StringTable.GetString4(), label.Text);
                    Assert.Equal(Color.Red, label.ForeColor);

                    // The spaces and the newline around the key must be stripped before it is
                    // sent.
                    TestHost.Get<RichTextBox>(page, "txtInformation").Text = "  NEW-KEY \n";
                    TestHost.Call(page, "btnValidateLicense_Click", page, EventArgs.Empty);
                    Assert.Equal("NEW-KEY", sent);
                    // After validating, the label shows the same text as licence state 0 did in
                    // the previous test.
                    Assert.Equal(StringTable.GetString149(), label.Text);
                }
            }
            finally
            {
                // Unregistered in finally so that the receiver does not catch messages sent in
                // later tests.
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
            }
        }
    }
}
