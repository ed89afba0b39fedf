/*
 * Tests the live-view toolbar button of the masking plug-in. Each test starts from a reset host
 * and uses a camera view item that names the FrontDoor camera, from which NewButton builds and
 * initialises a button. The tests check where the plug-in places its button, that the user's
 * rights enable it, that its icon changes when the manager starts a session for the camera, and
 * that a click sends a reload request carrying the camera id and the Ctrl state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using App.Licensing;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using Xunit;

namespace EvneNor.Tests
{
    public class ToolbarTests
    {
        private readonly Item camera;
        private readonly Item viewItem;

        public ToolbarTests()
        {
            // xUnit runs the constructor for each test, so each test gets a fresh host.
            TestHost.Reset(EnvironmentType.SmartClient);
            camera = Configuration.Instance.GetItem(TestHost.FrontDoor, Kind.Camera);
            // The host's camera view item holds the camera id.
            viewItem = new Item(new FQID(camera.FQID.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, ViewAndLayoutItem.CameraBuiltinId), "view");
            // The property key comes from the string table; the button reads the camera id from
            // it.
            viewItem.Properties[StringTable.GetString64()] = TestHost.FrontDoor.ToString();
        }

        private RedactionToolbarInstance NewButton()
        {
            // Built through the plug-in's factory, as the host would build it, then cast to the
            // concrete type for inspection.
            RedactionToolbarInstance button = (RedactionToolbarInstance)new RedactionToolbarPlugin().GenerateViewItemToolbarPluginInstance();
            button.Init(viewItem, camera);
            return button;
        }

        /// <summary>
        /// A blue value of 230 at (8, 8) is the sign these tests use for an icon showing an active
        /// session.
        /// </summary>
        private static bool IsColoured(RedactionToolbarInstance button) => ((Bitmap)button.Icon).GetPixel(8, 8).B == 230;

        [Fact]
        public void ThePluginPlacesItsButtonOnCameraViewItemsInLiveMode()
        {
            RedactionToolbarPlugin plugin = new RedactionToolbarPlugin();
            plugin.Init();
            Assert.Equal(EvneNorDefinition.serverItemId, plugin.Id);
            // The button goes only on the built-in camera view item, only in the live workspace,
            // and only in its Normal state.
            Assert.Equal(new[] { ViewAndLayoutItem.CameraBuiltinId }, plugin.ViewItemToolbarPlaceDefinition.ViewItemIds);
            Assert.Equal(new[] { ClientControl.LiveBuildInWorkSpaceId }, plugin.ViewItemToolbarPlaceDefinition.WorkSpaceIds);
            Assert.Equal(WorkSpaceState.Normal, Assert.Single(plugin.ViewItemToolbarPlaceDefinition.WorkSpaceStates));
        }

        [Fact]
        public void TheButtonIsEnabledByTheSwitchingRightAndItsIconFollowsTheSession()
        {
            // With the first permission flag false, the button is created disabled.
            EvneNorDefinition.currentRights = new UserPermissions(false, 0, true, false, false);
            RedactionToolbarInstance locked = NewButton();
            Assert.False(locked.Enabled);
            // Closed before the next button is made.
            locked.Close();

            EvneNorDefinition.currentRights = new UserPermissions(true, 0, true, false, false);
            // As in the redaction tests, playback mode lets the session's worker finish without
            // frames.
            EnvironmentManager.Instance.Mode = Mode.ClientPlayback;
            // The manager must exist before the button is made.
            EvneNorDefinition.overlayManager = new RedactionManager();
            RedactionToolbarInstance button = NewButton();
            try
            {
                Assert.True(button.Enabled);
                Assert.False(IsColoured(button));
                // The manager tells the buttons of the camera when its session starts.
                EvneNorDefinition.overlayManager.AddItem(camera, new RedactionSettings(980, true, false, new DetectionFlags(true, true, true)),
                    TestHost.FrontDoor.ToString(), EvneNorDefinition.currentRights, false);
                // The icon changes after the session starts, so the test polls for it.
                Assert.True(TestHost.WaitUntil(() => IsColoured(button)));
            }
            finally
            {
                button.Close();
                EvneNorDefinition.overlayManager.Shutdown();
            }
        }

        [Fact]
        public void ClickingRequestsAReloadOfTheCameraWithTheCtrlFlag()
        {
            object request = null;
            // The host's messaging is shared, so this receiver is unregistered in finally to keep
            // it from catching later tests' messages.
            object receiver = EnvironmentManager.Instance.RegisterReceiver((message, destination, sender) => request = message.Data,
                new MessageIdFilter(EvneNorDefinition.reloadMessageId));
            RedactionToolbarInstance button = NewButton();
            try
            {
                // Activate (it names WPF) reads Ctrl at the click and runs this on a task. Ctrl is held.
                TestHost.Call(button, "RequestReload", true);
                Assert.True(TestHost.WaitUntil(() => request != null));
                // The payload pairs the camera id string with the Ctrl flag.
                Assert.Equal(new KeyValuePair<string, bool>(TestHost.FrontDoor.ToString(), true), request);
            }
            finally
            {
                button.Close();
                EnvironmentManager.Instance.UnRegisterReceiver(receiver);
            }
        }
    }
}
