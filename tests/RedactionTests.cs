/*
 * Covers the camera masking plug-in from end to end: reading a user's stored camera settings,
 * starting masking when a viewer opens, cloaking frames, choosing a stream size, queueing frames
 * for detection and the manager's session lifecycle. xUnit builds a new instance for each test, so
 * the constructor resets host and plug-in state every time, and Dispose stops each processor made
 * through NewProcessor. Private fields and methods are reached by name through TestHost, so
 * renaming members such as "subThread", "sessions" or "_mainFrameQueue" breaks these tests at run
 * time rather than at compile time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using App.Licensing;
using EvneNor;
using Localization;
using OpenCvSharp;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Live;
using VideoOS.Platform.Messaging;
using Xunit;

namespace EvneNor.Tests
{
    public class RedactionTests : IDisposable
    {
        /// <summary>
        /// The camera item for TestHost.FrontDoor, looked up again after each reset.
        /// </summary>
        private readonly Item frontDoor;
        /// <summary>
        /// Every processor built by NewProcessor is added here, so Dispose can stop it even when an
        /// assertion fails partway through a test.
        /// </summary>
        private readonly List<CloakProcessor> processors = new List<CloakProcessor>();

        public RedactionTests()
        {
            // Must run before the lookup below, because Reset loads the site that the
            // configuration answers from.
            TestHost.Reset(EnvironmentType.SmartClient);
            frontDoor = Configuration.Instance.GetItem(TestHost.FrontDoor, Kind.Camera);
        }

        public void Dispose()
        {
            // Runs after every test, passed or failed, so no session's threads outlive the test
            // that started it.
            processors.ForEach(processor => processor.Stop());
        }

        /// <summary>
        /// Builds the same settings each time, with AI detection switched by the flag and all three
        /// detection kinds turned on.
        /// </summary>
        private static RedactionSettings Settings(bool ai) => new RedactionSettings(980, true, ai, new DetectionFlags(true, true, true));

        /// <summary>
        /// The last argument chooses solid black over blur; WhatMovedIsBlurredOrBlackedOut checks
        /// both values.
        /// </summary>
        private static UserPermissions Rights(int playbackDays, bool solid) => new UserPermissions(true, playbackDays, true, false, solid);

        /// <summary>
        /// A session in playback mode. Its worker shows the current time first; within the playback
        /// days it clears the overlays, which names WPF, and so it ends without touching a frame.
        /// </summary>
        private CloakProcessor NewProcessor(RedactionSettings settings, UserPermissions rights)
        {
            // Set before construction so the session starts in playback mode.
            EnvironmentManager.Instance.Mode = Mode.ClientPlayback;
            CloakProcessor processor = new CloakProcessor(settings, frontDoor, TestHost.FrontDoor.ToString(), rights, false);
            // Added before the wait below, so a session whose worker never finishes is still
            // stopped in Dispose.
            processors.Add(processor);
            // Waits up to TestHost's default ten seconds for the worker field to be cleared; a
            // timeout fails the test here and not in a later frame check.
            Assert.True(TestHost.WaitUntil(() => TestHost.Get(processor, "subThread") == null));
            return processor;
        }

        /// <summary>The operator's settings for a camera, saved on the masking page.</summary>
        private static void SaveCameraSettings(params string[] path)
        {
            // The page is disposed when the block ends, after the save.
            using (MaskingPage page = new MaskingPage())
            {
                page.SelectUser("operator");
                page.SelectCamera(path);
                page.SaveCameraSettings();
            }
        }

        /// <summary>
        /// Height is three quarters of the width, so 1300 gives 1300 × 975, and the paint and image
        /// sizes are kept equal.
        /// </summary>
        private static ImageViewerAddOn Viewer(Guid camera, double width)
        {
            System.Windows.Size size = new System.Windows.Size(width, width * 0.75);
            return new ImageViewerAddOn { CameraFQID = Configuration.Instance.GetItem(camera, Kind.Camera).FQID, PaintSizeWpf = size, ImageSizeWpf = size };
        }

        /// <summary>
        /// A 640 × 480 three-channel frame in which every channel is 128.
        /// </summary>
        private static Mat Grey() => new Mat(480, 640, MatType.CV_8UC3, Scalar.All(128));

        private static Mat GreyWithWhiteSquare()
        {
            Mat frame = Grey();
            // Thickness -1 fills the rectangle, so white covers x 200–299 and y 150–249.
            frame.Rectangle(new Rect(200, 150, 100, 100), Scalar.All(255), -1);
            return frame;
        }

        /// <summary>
        /// At takes the row first, so x and y are swapped here; Item0 is the first channel, blue in
        /// OpenCV's BGR order, and one channel is enough because every test frame is grey, white or
        /// black.
        /// </summary>
        private static byte Blue(Mat frame, int x, int y) => frame.At<Vec3b>(y, x).Item0;

        private static MaskingPoints Square(bool isBlur, int left, int top, int size)
        {
            // Corners run clockwise from the top left, so Square(true, 0, 0, 100) gives (0,0),
            // (100,0), (100,100) and (0,100).
            return new MaskingPoints(isBlur, new List<System.Drawing.Point> { new System.Drawing.Point(left, top), new System.Drawing.Point(left + size, top),
                new System.Drawing.Point(left + size, top + size), new System.Drawing.Point(left, top + size) });
        }

        [Fact]
        public void TheUsersStoredCameraSettingsAreReadBack()
        {
            SaveCameraSettings("Recorder North", "Entrances", "Front Door");
            EvneNorDefinition definition = new EvneNorDefinition();
            // Kept as a named array because reflection writes by-reference arguments back into it,
            // which is how the filled settings are read from args[1] below.
            object[] args = { TestHost.FrontDoor, Settings(false) };
            Assert.True((bool)TestHost.Call(definition, "UpdateDetectionDetailsInController", args));
            RedactionSettings settings = (RedactionSettings)args[1];
            Assert.True(settings.Status);
            Assert.True(settings.IsAIEnable);
            Assert.False(settings.Detections.IsHead);
            Assert.True(settings.Detections.IsBody);
            Assert.True(settings.Detections.IsNumberPlate);
            Assert.Equal(950, settings.Threshold);
            Assert.Equal(15, settings.DegreeOfBlur);
            // The stored mask is expected to come back as a single region with three points.
            Assert.Equal(3, Assert.Single(settings.MaskListRegions).Points.Count);

            // Nothing stored, or nothing readable: false.
            args = new object[] { TestHost.Gate, Settings(false) };
            Assert.False((bool)TestHost.Call(definition, "UpdateDetectionDetailsInController", args));
            // A configuration item for Gate whose stored property holds malformed XML, which must
            // make the call return false rather than throw.
            Item broken = new Item(Configuration.Instance.GetItem(TestHost.Gate, Kind.Camera).FQID, StringTable.GetString19());
            broken.Properties[StringTable.GetString19()] = "<unclosed";
            Configuration.Instance.SaveItemConfiguration(EvneNorDefinition.pluginId, broken);
            Assert.False((bool)TestHost.Call(definition, "UpdateDetectionDetailsInController", args));
        }

        [Fact]
        public void TheFirstViewerOfAnEnabledCameraStartsMaskingAndLaterViewersJoin()
        {
            SaveCameraSettings("Recorder North", "Entrances", "Front Door");
            SaveCameraSettings("Recorder South", "Parking", "Gate");
            EvneNorDefinition definition = new EvneNorDefinition();
            // A fresh static dictionary, so the check below can see whether the handler added an
            // entry for the camera.
            EvneNorDefinition.cameraSettings = new Dictionary<string, RedactionSettings>();
            EnvironmentManager.Instance.Mode = Mode.ClientPlayback;
            // The handlers use this static manager; it is shut down in the finally block so its
            // threads do not reach later tests.
            RedactionManager manager = EvneNorDefinition.overlayManager = new RedactionManager();
            string id = TestHost.FrontDoor.ToString();
            try
            {
                // Without a verified licence a viewer is not masked.
                ImageViewerAddOn unlicensed = Viewer(TestHost.Gate, 800);
                TestHost.Call(definition, "NewImageViewerControlEventHandler", unlicensed);
                // Reset left licenseState at 0, so no settings are recorded for this camera.
                Assert.False(EvneNorDefinition.cameraSettings.ContainsKey(TestHost.Gate.ToString()));
                Assert.True(unlicensed.IndependentPlaybackEnabled);

                // From here on the licence counts as verified.
                EvneNorDefinition.licenseState = 1;
                ImageViewerAddOn first = Viewer(TestHost.FrontDoor, 1300);
                TestHost.Call(definition, "NewImageViewerControlEventHandler", first);
                Assert.False(first.IndependentPlaybackEnabled);
                Assert.True(TestHost.WaitUntil(() => manager.Contains(id)));
                // The manager's private session map is keyed by the camera id string.
                CloakProcessor session = (CloakProcessor)TestHost.Get<ConcurrentDictionary<object, object>>(manager, "sessions")[id];
                BitmapLiveSource live = TestHost.Get<BitmapLiveSource>(session, "_bitmapLiveSource");
                // A 1300-wide viewer falls in the 1280–1919 band that
                // TheViewerWidthPicksTheStreamTier checks, so the stream becomes 1280 wide.
                Assert.True(TestHost.WaitUntil(() => live.Width == 1280));

                ImageViewerAddOn second = Viewer(TestHost.FrontDoor, 1300);
                TestHost.Call(definition, "NewImageViewerControlEventHandler", second);
                Assert.True(second.IndependentPlaybackEnabled);
                // Both viewers of the camera are listed under the same id.
                Assert.Equal(2, EvneNorDefinition.ImageViewerAddOns[id].Count);
                // Gives any second session time to register before the count is checked, so a
                // duplicate would show up.
                Thread.Sleep(200);
                Assert.Equal(1, manager.ItemCount);

                // A resized viewer sets the stream tier.
                first.PaintSizeWpf = first.ImageSizeWpf = new System.Windows.Size(500, 375);
                TestHost.Call(definition, "ImageViewerAddOn_UserControlSizeOrLocationChanged", first, EventArgs.Empty);
                // 500 is below 640, so the tier drops to 320 wide.
                Assert.Equal(320, live.Width);
            }
            finally
            {
                manager.Shutdown();
            }
        }

        [Fact]
        public void WhatMovedIsBlurredOrBlackedOut()
        {
            // Each mode gets a new processor, so the reference frame from the first pass does not
            // carry over.
            foreach (bool solid in new[] { false, true })
            {
                CloakProcessor processor = NewProcessor(Settings(false), Rights(2, solid));
                Mat still = Grey();
                // The first frame sets the reference, and with nothing changed the centre stays
                // grey.
                processor.CloakFrame(ref still);
                Assert.Equal(128, Blue(still, 320, 240));

                Mat moved = GreyWithWhiteSquare();
                processor.CloakFrame(ref moved);
                // A pixel far from the square is left as it was.
                Assert.Equal(128, Blue(moved, 50, 50));
                if (solid)
                {
                    Assert.Equal(0, Blue(moved, 250, 200));
                    // x 198 lies two pixels left of the square and is still blacked out, so the
                    // cloaked area reaches past the edge of what changed.
                    Assert.Equal(0, Blue(moved, 198, 200));
                }
                else
                {
                    // Blurred values sit strictly between the grey (128) and the white (255),
                    // which shows the two were mixed.
                    Assert.InRange(Blue(moved, 201, 200), 129, 254);
                    Assert.InRange(Blue(moved, 198, 200), 129, 254);
                }
            }
        }

        [Fact]
        public void DrawnBlurRegionsAreAlwaysCloakedAndKeepRegionsNever()
        {
            RedactionSettings settings = Settings(false);
            // The blur square covers 0–100 on both axes; the keep square covers x 180–320 and y
            // 130–270 and so contains the white square in full.
            settings.MaskListRegions = new List<MaskingPoints> { Square(true, 0, 0, 100), Square(false, 180, 130, 140) };
            CloakProcessor processor = NewProcessor(settings, Rights(2, true));
            Mat still = Grey();
            processor.CloakFrame(ref still);
            // With solid rights the drawn blur region is black even on a frame where nothing
            // changed.
            Assert.Equal(0, Blue(still, 50, 50));
            // A pixel outside both drawn regions is left as it was.
            Assert.Equal(128, Blue(still, 320, 400));

            Mat moved = GreyWithWhiteSquare();
            processor.CloakFrame(ref moved);
            // The white square lies inside the keep region and so stays untouched.
            Assert.Equal(255, Blue(moved, 250, 200));
            // Compare WhatMovedIsBlurredOrBlackedOut, where x 198 was cloaked; here x 195 is
            // inside the keep region and stays grey.
            Assert.Equal(128, Blue(moved, 195, 200));
            // The blur region is cloaked on a frame with motion as well.
            Assert.Equal(0, Blue(moved, 50, 50));
        }

        [Fact]
        public void TheViewerWidthPicksTheStreamTier()
        {
            CloakProcessor processor = NewProcessor(Settings(false), Rights(2, false));
            BitmapLiveSource live = TestHost.Get<BitmapLiveSource>(processor, "_bitmapLiveSource");
            BitmapVideoSource video = TestHost.Get<BitmapVideoSource>(processor, "_bitmapVideoSource");
            // Widths sit on both sides of each boundary: below 640 gives 320 × 240, 640–1279 gives
            // 640 × 480, 1280–1919 gives 1280 × 720, and 1920 or more gives 1920 × 1080.
            foreach (var (width, tierWidth, tierHeight) in new[] { (639, 320, 240), (640, 640, 480), (1279, 640, 480), (1280, 1280, 720), (1919, 1280, 720), (1920, 1920, 1080) })
            {
                // Live and recorded sources must both take the same tier.
                processor.UpdateResolution(width, width * 0.75);
                Assert.Equal(tierWidth, live.Width);
                Assert.Equal(tierHeight, live.Height);
                Assert.Equal(tierWidth, video.Width);
                Assert.Equal(tierHeight, video.Height);
            }
        }

        [Fact]
        public void PlaybackWithinThePlaybackDaysStaysClearAndOlderRecordingsAreCloaked()
        {
            // With AI on, every cloaked frame is queued for detection.
            CloakProcessor processor = NewProcessor(Settings(true), Rights(2, false));
            // The private detection queue, whose length shows how many frames were cloaked.
            ConcurrentQueue<FrameData> detection = TestHost.Get<ConcurrentQueue<FrameData>>(processor, "_mainFrameQueue");
            // Sends each playback command as a message whose id comes from the string table.
            void Command(string command) => EnvironmentManager.Instance.SendMessage(new Message(StringTable.GetString2()) { Data = new PlaybackCommandData { Command = command } });

            // The end of the recording is within the two playback days, so nothing is cloaked or
            // queued.
            Command(PlaybackCommandData.End);
            Assert.Empty(detection);
            // The camera records for seven days: its first frame is older than two days.
            Command(PlaybackCommandData.Begin);
            Assert.Single(detection);
            Command(PlaybackCommandData.Next);
            // Each cloaked frame adds exactly one entry.
            Assert.Equal(2, detection.Count);
            // There is no later sequence.
            Command(PlaybackCommandData.NextSequence);
            Assert.Equal(2, detection.Count);
        }

        [Fact]
        public void LiveFramesAreQueuedForDetectionAndEachIsReleased()
        {
            CloakProcessor processor = NewProcessor(Settings(true), Rights(2, false));
            ConcurrentQueue<FrameData> detection = TestHost.Get<ConcurrentQueue<FrameData>>(processor, "_mainFrameQueue");
            BitmapLiveSource live = TestHost.Get<BitmapLiveSource>(processor, "_bitmapLiveSource");
            List<LiveSourceBitmapContent> frames = new List<LiveSourceBitmapContent>();
            // Collects the content of each delivered frame so it can be checked after live mode
            // stops.
            live.LiveContentEvent += (sender, e) => frames.Add(((LiveContentEventArgs)e).LiveContent);
            live.LiveModeStart = true;
            // Nothing takes frames for detection here, so once six wait every other frame is skipped.
            Assert.True(TestHost.WaitUntil(() => frames.Count >= 9));
            live.LiveModeStart = false;
            // With six waiting, later frames are only partly queued, so the count ends at five or
            // six.
            Assert.InRange(detection.Count, 5, 6);
            // A zero plane pointer means that frame's image data was released after the event
            // handlers ran.
            Assert.All(frames, frame => Assert.Equal(IntPtr.Zero, frame.GetPlanePointer(0)));
        }

        [Fact]
        public void AManagerKeepsOneSessionPerCameraAndHandsItNewSettings()
        {
            EnvironmentManager.Instance.Mode = Mode.ClientPlayback;
            // The constructor already starts the pipeline and detection threads checked below.
            RedactionManager manager = new RedactionManager();
            // The native stand-in gives a detector, and the detection threads start.
            Assert.NotNull(TestHost.Get<ObjectDetector>(manager, "detector"));
            Thread pipeline = TestHost.Get<Thread>(manager, "pipelineThread");
            Assert.True(pipeline.IsAlive);
            // Only "started" is checked here, because the detection thread may already have
            // finished.
            Assert.NotEqual(ThreadState.Unstarted, TestHost.Get<Thread>(manager, "detectionThread").ThreadState);
            string id = TestHost.FrontDoor.ToString();
            CloakProcessor session;
            try
            {
                Assert.True(manager.AddItem(frontDoor, Settings(true), id, Rights(2, false), false));
                // A second add for the same camera id is refused, and the count below stays at
                // one.
                Assert.False(manager.AddItem(frontDoor, Settings(true), id, Rights(2, false), false));
                Assert.Equal(1, manager.ItemCount);
                Assert.True(manager.Contains(id));
                Assert.False(manager.Contains(TestHost.Gate.ToString()));

                RedactionSettings changed = Settings(false);
                changed.DegreeOfBlur = 21;
                changed.Threshold = 900;
                // The running session is handed the new values.
                manager.UpdateSettings(id, changed);
                // An id with no session is ignored without throwing.
                manager.UpdateSettings(TestHost.Gate.ToString(), changed);
                session = (CloakProcessor)TestHost.Get<ConcurrentDictionary<object, object>>(manager, "sessions")[id];
                Assert.Equal(21, TestHost.Get<int>(session, "degreeOfBlur"));
                Assert.False(TestHost.Get<bool>(session, "hasAI"));
                // Compared to six decimal places.
                Assert.Equal(0.1, TestHost.Get<double>(session, "learningRate"), 6);
            }
            finally
            {
                manager.Shutdown();
            }
            // Shutdown asks each session to stop and removes it from the manager.
            Assert.True(session.IsStopRequested());
            Assert.False(manager.Contains(id));
            // The pipeline thread must end within five seconds of shutdown.
            Assert.True(pipeline.Join(5000));
            // The native dispose frees the detector's handle, once.
            TestHost.Get<ObjectDetector>(manager, "detector").Dispose();
        }
    }
}
