/*
 * Drives the masking settings panel through MaskingPage against the default test site. The facts
 * cover the user tree built from the roles, the camera tree limited to what the selected user may
 * view, and saving and reloading per-user and per-camera settings. They also cover snapshots,
 * folder saves, copying to other users, and editing masks with the mouse. Each fact resets the
 * host to the Administration environment and opens a fresh page, whose disposal closes the window.
 * Stored reads the saved XML straight from the configuration, so tests check both what the
 * controls show and what was written.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Licensing;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.Live;
using Xunit;

namespace EvneNor.Tests
{
    public class MaskingPanelTests
    {
        public MaskingPanelTests()
        {
            // xUnit builds a new instance for every fact, so each test starts from this reset.
            TestHost.Reset(EnvironmentType.Administration);
        }

        /// <summary>
        /// Collects the full path of every node that has no children, recursing through the others.
        /// Paths join names with the tree's separator, a backslash by default, so a camera reads as
        /// recorder\folder\camera. An empty folder would also be counted as a leaf.
        /// </summary>
        private static List<string> CameraLeaves(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => node.Nodes.Count == 0 ? new List<string> { node.FullPath } : CameraLeaves(node.Nodes)).ToList();
        }

        [Fact]
        public void UsersAreListedOncePerAccountFromTheRoles()
        {
            using (MaskingPage page = new MaskingPage())
            {
                // All users are listed under one root node for the management server.
                TreeNode server = Assert.Single(page.Users.Nodes.Cast<TreeNode>());
                Assert.Equal("MS-Site", server.Text);
                // The excluded identity type and account suffix are left out; the domain user is
                // shown with its domain.
                Assert.Equal(new[] { "administrator", "operator", MaskingPage.Guard }, server.Nodes.Cast<TreeNode>().Select(node => node.Text));
                // The panel keeps a private map from each listed user name to an administrator
                // flag; Guard counts as an administrator along with administrator.
                Dictionary<string, bool> administrators = page.Field<Dictionary<string, bool>>("administrators");
                Assert.True(administrators["administrator"]);
                Assert.True(administrators[MaskingPage.Guard]);
                Assert.False(administrators["operator"]);
            }
        }

        [Fact]
        public void SelectingAUserListsOnlyTheCamerasTheyMayView()
        {
            using (MaskingPage page = new MaskingPage())
            {
                // The operator's roles grant only these two cameras, one under each recording
                // server.
                page.SelectUser("operator");
                Assert.True(page.Field<Panel>("userPanel").Visible);
                Assert.Equal(new[] { @"Recorder North\Entrances\Front Door", @"Recorder South\Parking\Gate" }, CameraLeaves(page.Cameras.Nodes));
                page.SelectUser("administrator");
                // The administrator may view four cameras in all.
                Assert.Equal(4, CameraLeaves(page.Cameras.Nodes).Count);
                // Selecting the server root instead of a user hides the user settings and empties
                // the camera tree.
                page.Users.SelectedNode = page.Users.Nodes[0];
                Assert.False(page.Field<Panel>("userPanel").Visible);
                Assert.Empty(page.Cameras.Nodes);
            }
        }

        [Fact]
        public void UserSettingsAreSavedAndLoadedBack()
        {
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("operator");
                page.Check("switchingAllowedToggle", true);
                page.Field<NumericUpDown>("playbackDaysNumeric").Value = 3;
                page.Check("solidColorToggle", true);
                page.Check("playbackExportToggle", false);
                page.Click("SaveUserButton_Click");

                // Selecting another user and then coming back means the asserts see operator's
                // values loaded again after another user's were shown.
                page.SelectUser("administrator");
                page.SelectUser("operator");
                Assert.True(page.Field<CheckBox>("switchingAllowedToggle").Checked);
                // operator is not an administrator, so the switching box stays editable.
                Assert.True(page.Field<CheckBox>("switchingAllowedToggle").Enabled);
                Assert.Equal(3, page.Field<NumericUpDown>("playbackDaysNumeric").Value);
                Assert.True(page.Field<CheckBox>("solidColorToggle").Checked);
                Assert.False(page.Field<CheckBox>("playbackExportToggle").Checked);
            }
        }

        [Fact]
        public void AdministratorsHaveSwitchingForcedOnAndLocked()
        {
            using (MaskingPage page = new MaskingPage())
            {
                // Both accounts flagged as administrators get switching checked and locked.
                foreach (string administrator in new[] { "administrator", MaskingPage.Guard })
                {
                    page.SelectUser(administrator);
                    Assert.True(page.Field<CheckBox>("switchingAllowedToggle").Checked);
                    Assert.False(page.Field<CheckBox>("switchingAllowedToggle").Enabled);
                }
                page.SelectUser("operator");
                Assert.False(page.Field<CheckBox>("switchingAllowedToggle").Checked);
                Assert.True(page.Field<CheckBox>("switchingAllowedToggle").Enabled);
            }
        }

        [Fact]
        public void CameraSettingsAndMasksAreSavedInFrameCoordinatesAndLoadedBack()
        {
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("operator");
                page.SelectCamera("Recorder North", "Entrances", "Front Door");
                // The mask is clicked at (40,40), (200,40) and (200,160); the click at (42,43)
                // lies near the first point and closes the mask instead of adding a fourth point.
                page.SaveCameraSettings();

                XmlNode stored = MaskingPage.Stored(TestHost.FrontDoor, TestHost.OperatorSid);
                // This reads the XML stored for operator on Front Door.
                Assert.Equal("True", stored[StringTable.GetString37()].InnerText);
                MaskingPoints mask = Assert.Single(MaskingConfig.DeserializeMasks(stored[StringTable.GetString46()].InnerText));
                // Preview coordinates are scaled to a 640 by 480 frame and truncated: with a
                // preview 320 wide, x = 200 is stored as (int)(200 * 640 / 320) = 400.
                Assert.Equal(new[] { 40, 200, 200 }.Select(x => (int)(x * 640d / page.PreviewWidth)), mask.Points.Select(p => p.X));
                Assert.Equal(new[] { 40, 40, 160 }.Select(y => (int)(y * 480d / page.PreviewHeight)), mask.Points.Select(p => p.Y));

                // Gate has nothing saved, so the panel shows redaction off and no masks; values
                // are not carried over from the previous camera.
                page.SelectCamera("Recorder South", "Parking", "Gate");
                Assert.False(page.Field<CheckBox>("redactionToggle").Checked);
                Assert.Empty(page.Field<List<MaskingPoints>>("masks"));
                page.SelectCamera("Recorder North", "Entrances", "Front Door");
                Assert.True(page.Field<CheckBox>("redactionToggle").Checked);
                Assert.False(page.Field<CheckBox>("headCheckBox").Checked);
                // Body detection was never changed and stays on.
                Assert.True(page.Field<CheckBox>("bodyCheckBox").Checked);
                Assert.Equal(950, page.Field<TrackBar>("thresholdTrackBar").Value);
                Assert.Equal(15, page.Field<TrackBar>("blurTrackBar").Value);
                Point corner = Assert.Single(page.Field<List<MaskingPoints>>("masks")).Points[1];
                // Scaling back loses the truncated fraction, so a corner may return one pixel
                // short. With a preview 300 wide, 200 is stored as 426, and 426 * 300 / 640 =
                // 199.69 gives 199 or 200 depending on rounding.
                Assert.InRange(corner.X, 199, 200);
                Assert.InRange(corner.Y, 39, 40);
            }
        }

        [Fact]
        public void SelectingACameraShowsItsSnapshot()
        {
            // Removing Back Door's picture attribute makes the site return no picture for it, so
            // that camera behaves as offline.
            TestHost.LoadEditedSite(site => site.Descendants("camera")
                .First(camera => (string)camera.Attribute("name") == "Back Door").Attribute("picture").Remove());
            using (MaskingPage page = new MaskingPage())
            {
                // An offline camera sends no snapshot; its source stops when another is selected.
                page.SelectUser("administrator");
                page.SelectCamera("Recorder North", "Entrances", "Back Door");
                BitmapLiveSource offline = page.Field<BitmapLiveSource>("snapshotSource");
                // The offline camera's source is started while it is selected, even though it
                // sends no frame.
                Assert.True(offline.LiveModeStart);
                page.SelectCamera("Recorder North", "Entrances", "Front Door");
                Assert.False(offline.LiveModeStart);
                PictureBox preview = page.Field<PictureBox>("previewPictureBox");
                // The snapshot arrives asynchronously, so the test polls until the preview has an
                // image; the assert fails if none appears.
                Assert.True(TestHost.WaitUntil(() => preview.Image != null));
                // The picture's pixels are not compared: Mono's libgdiplus reads a 24-bit bitmap
                // made on a pixel buffer as if it had four bytes a pixel.
                Assert.Equal(new Size(640, 480), preview.Image.Size);
            }
        }

        [Fact]
        public void SavingAFolderWritesEveryCameraBelowItWithoutMasks()
        {
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("administrator");
                // Selecting a folder instead of a camera and saving writes an entry for each
                // camera beneath it.
                page.SelectCamera("Recorder North", "Entrances");
                page.Click("SaveCameraButton_Click");
                foreach (var camera in new[] { TestHost.FrontDoor, TestHost.BackDoor })
                {
                    XmlNode stored = MaskingPage.Stored(camera, TestHost.AdministratorSid);
                    Assert.NotNull(stored[StringTable.GetString38()]);
                    // Folder saves store the settings but no mask node.
                    Assert.Null(stored[StringTable.GetString46()]);
                }
                // Gate lies under the other recording server, so it gets nothing and Stored finds
                // no entry.
                Assert.Null(MaskingPage.Stored(TestHost.Gate, TestHost.AdministratorSid));
            }
        }

        [Fact]
        public void CopyToUsersSavesForEveryListedUserWhoMayViewTheCamera()
        {
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("administrator");
                page.SelectCamera("Recorder North", "Entrances", "Back Door");
                // The last click, near the first point, closes a three-point mask.
                page.DrawMask(10, 10, 100, 10, 100, 100, 12, 12);
                page.Click("CopyToUsersButton_Click");
                // The administrator and the account with this sid may both view Back Door, so both
                // get the mask. operator may not, since only Front Door and Gate are listed for
                // that user, so nothing is saved for operator.
                Assert.NotNull(MaskingPage.Stored(TestHost.BackDoor, TestHost.AdministratorSid)[StringTable.GetString46()]);
                Assert.NotNull(MaskingPage.Stored(TestHost.BackDoor, "S-1-5-21-1000-1002")[StringTable.GetString46()]);
                Assert.Null(MaskingPage.Stored(TestHost.BackDoor, TestHost.OperatorSid));
            }
        }

        [Fact]
        public void MasksAreDrawnMovedMadeSolidAndDeletedWithTheMouse()
        {
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("operator");
                page.SelectCamera("Recorder North", "Entrances", "Front Door");
                List<MaskingPoints> masks = page.Field<List<MaskingPoints>>("masks");
                // A click near the first point closes the mask only once it has three points.
                page.DrawMask(50, 50, 55, 52, 150, 50, 150, 150, 52, 51);
                MaskingPoints mask = Assert.Single(masks);
                Assert.Equal(4, mask.Points.Count);

                // Pressing on a vertex and dragging moves only that vertex, from (150,150) to
                // (170,170).
                page.Mouse("Preview_MouseDown", 150, 150);
                page.Mouse("Preview_MouseMove", 170, 170);
                page.Mouse("Preview_MouseUp", 170, 170);
                Assert.Equal(new Point(170, 170), mask.Points[3]);

                // Pressing inside the mask away from any vertex drags the whole polygon: the move
                // by (10,5) shifts (50,50) to (60,55) and (170,170) to (180,175).
                page.Mouse("Preview_MouseDown", 100, 80);
                page.Mouse("Preview_MouseMove", 110, 85);
                page.Mouse("Preview_MouseUp", 110, 85);
                Assert.Equal(new Point(60, 55), mask.Points[0]);
                Assert.Equal(new Point(180, 175), mask.Points[3]);

                // A right press inside the mask selects it and opens the mask menu; the menu is
                // closed again because its handlers are then called directly.
                page.Mouse("Preview_MouseDown", 100, 80, MouseButtons.Right);
                page.Field<ContextMenuStrip>("maskMenu").Close();
                Assert.Same(mask, page.Field<MaskingPoints>("selectedMask"));
                // Solid turns blurring off for the selected mask, and delete removes that mask
                // from the panel's list.
                page.Click("SolidMask_Click");
                Assert.False(mask.IsBlur);
                page.Click("DeleteMask_Click");
                Assert.Empty(masks);
            }
        }
    }
}
