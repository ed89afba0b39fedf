/*
 * Redacts a camera's video inside image viewers by drawing a processed copy of each frame as an
 * overlay layer. Live frames arrive through the bitmap live source event and go to Processing.
 * With AI on, Processing queues each frame with a DNN blob in _mainFrameQueue for TryGetFrame
 * callers; with AI off, it cloaks moving areas by background subtraction and shows the result at
 * once. Frames handed back through EnqueueFrame are picked up by the thread started in the
 * constructor, passed to the native tracker, masked per detected box and shown. That thread also
 * fetches playback frames when a playback time arrives, and leaves frames inside the permitted
 * playback-day window uncloaked. Configured polygons are merged into every mask, and Stop
 * unregisters the receivers, closes both sources and ends the thread.
 */
using EvneNor;
using Localization;
using OpenCvSharp;
using OpenCvSharp.Dnn;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Data;
using VideoOS.Platform.Live;
using VideoOS.Platform.Messaging;

namespace App.Licensing
{
    /// <summary>
    /// State here is read and written by the live-source event handler, the sub thread, the message
    /// receivers and code run through the UI dispatcher.
    /// </summary>
    internal class CloakProcessor
    {
        /// <summary>
        /// Layer passed to every SetOverlay and ClearOverlay call here, so clearing only touches
        /// this layer of each view and leaves other levels alone.
        /// </summary>
        private const int OverlayLevel = 20;

        /// <summary>
        /// Cleared while a live frame is being processed and set again afterwards; the live event
        /// drops and disposes any frame that arrives while it is false.
        /// </summary>
        bool RendererRun;
        /// <summary>
        /// Per-channel difference, on the 0–255 pixel scale, above which CloakFrame treats a pixel
        /// as differing from the background.
        /// </summary>
        int movingThreshold;
        /// <summary>
        /// Second of the clock at the last background update, so AccumulateWeighted runs at most
        /// once per wall-clock second.
        /// </summary>
        byte previousSec;
        private BitmapLiveSource _bitmapLiveSource;
        /// <summary>
        /// Gaussian kernel size for the blur in CloakFrame; OpenCV needs it to be odd and positive,
        /// or zero so the size is taken from the sigma.
        /// </summary>
        int degreeOfBlur;
        /// <summary>
        /// Weight of the current frame in the running background. Example: a Threshold of 950 gives
        /// 1 − 0.95 = 0.05, so each update moves the background 5% toward the current frame.
        /// </summary>
        double learningRate;
        /// <summary>
        /// Tokens returned by RegisterReceiver; Stop needs them to unregister.
        /// </summary>
        object _MessageReceiverPlaybackTime;
        object _MessageReceiverPlaybackCommand;
        object _MessageReceiverModeChanged;
        Thread subThread;
        /// <summary>
        /// Pending playback time for the sub thread. DateTime.MinValue means nothing is pending,
        /// and the thread resets it to that value when it takes a time.
        /// </summary>
        DateTime oldPlaybackTime;
        private BitmapVideoSource _bitmapVideoSource;
        /// <summary>
        /// False until ApplyRegionMasks has built maskingIN and maskingEX from _Points;
        /// ApplySettings clears it so the next call rebuilds them.
        /// </summary>
        bool regionMasksBuilt;
        /// <summary>
        /// When true, the next CloakFrame takes the current frame as the whole background instead
        /// of blending it in.
        /// </summary>
        bool resetBackground;
        /// <summary>
        /// Last digital-zoom rectangle applied as a crop. Resetting it to default makes the next
        /// UpdateZoomRectangle apply the viewer's rectangle again if it differs from the default.
        /// </summary>
        private PTZRectangleCommandData PTZRectangle;
        /// <summary>
        /// One-shot flag: the first live frame resets PTZRectangle so the crop is applied to the
        /// live source.
        /// </summary>
        bool needPTZReset;
        /// <summary>
        /// Include (blur) and exclude polygons, in SmallWidth × SmallHeight coordinates, scaled in
        /// ApplyRegionMasks to the mask size.
        /// </summary>
        List<MaskingPoints> _Points;
        /// <summary>
        /// Exclude mask: 1 everywhere and 0 inside keep regions, ANDed into each mask. A value of 1
        /// is enough because every mask here is only used as a zero or nonzero selector.
        /// </summary>
        Mat maskingEX;
        /// <summary>
        /// Include mask: 255 inside blur regions, ORed into each mask so those areas are always
        /// covered.
        /// </summary>
        Mat maskingIN;
        /// <summary>
        /// Checked by every loop and handler; once set, Stop proceeds with clean-up and new work is
        /// skipped.
        /// </summary>
        bool stopRequested;

        private String ViewId { get; set; }

        /// <summary>
        /// Frame counters for the development frame-rate label drawn by the sub thread.
        /// </summary>
        int currentSecond;
        int framesLastSecond;
        int framesThisSecond;
        /// <summary>
        /// Resolution bucket last applied by UpdateResolution; −1 matches no bucket, so the first
        /// call always resizes both sources.
        /// </summary>
        int selectedResolution;

        /// <summary>
        /// Stays null, so the playback filters are registered with no specific playback controller.
        /// </summary>
        FQID _fqidPlayback;

        DetectionFlags detectionClass = new DetectionFlags(true, true, true);
        /// <summary>
        /// Running background for CloakFrame as 32-bit float pixels, so weighted averaging keeps
        /// fractional values.
        /// </summary>
        Mat averageAry;
        /// <summary>
        /// Chooses between queuing frames for detection and local motion cloaking, and is also the
        /// value TryGetFrame returns when it hands out a frame.
        /// </summary>
        bool hasAI = true;
        /// <summary>
        /// True while an overlay may be showing; the playback paths clear it together with the
        /// overlay, so the overlay is removed only once per uncloaked stretch.
        /// </summary>
        bool overlayShown;
        bool isDev;

        /// <summary>
        /// Frames with DNN blobs waiting for TryGetFrame; both producers drop the oldest frame once
        /// more than five are queued.
        /// </summary>
        ConcurrentQueue<FrameData> _mainFrameQueue;
        /// <summary>
        /// Frames returned through EnqueueFrame for the sub thread to track and mask; every change
        /// is made under a lock on the queue itself.
        /// </summary>
        Queue<FrameData> _nmsQueueUpdate;

        /// <summary>
        /// Supplies the uncloaked playback-day window and whether masked areas are painted black
        /// instead of blurred or pixelated.
        /// </summary>
        UserPermissions _permissions;

        public void SetStopRequested(bool value)
        {
            stopRequested = value;
        }

        public bool IsStopRequested()
        {
            return stopRequested;
        }

        /// <summary>
        /// Initializes a new instance of the CloakProcessor class.
        /// </summary>
        public CloakProcessor(RedactionSettings settings, Item firstItem, string viewId, UserPermissions permissions, bool _isDev)
        {
            previousSec = 0;
            currentSecond = 0;
            framesThisSecond = 0;
            framesLastSecond = 0;

            ViewId = viewId;

            movingThreshold = 35;

            selectedResolution = -1;
            isDev = _isDev;
            detectionClass = settings.Detections;
            hasAI = settings.IsAIEnable;
            degreeOfBlur = settings.DegreeOfBlur;

            _permissions = permissions;

            overlayShown = true;

            regionMasksBuilt = false;
            needPTZReset = true;
            resetBackground = true;
            SetStopRequested(false);

            // Same conversion as in ApplySettings: a threshold on a 0–1000 scale becomes a
            // learning rate of 1 − threshold/1000.
            learningRate = 1 - (settings.Threshold / 1000d);

            // Start with no excluded and no included area until ApplyRegionMasks builds the real
            // masks.
            maskingEX = Mat.Ones(MaskingConfig.SmallHeight, MaskingConfig.SmallWidth, MatType.CV_8UC1);
            maskingIN = Mat.Zeros(MaskingConfig.SmallHeight, MaskingConfig.SmallWidth, MatType.CV_8UC1);
            averageAry = Mat.Zeros(MaskingConfig.SmallHeight, MaskingConfig.SmallWidth, MatType.CV_32FC1);

            _mainFrameQueue = new ConcurrentQueue<FrameData>();
            _nmsQueueUpdate = new Queue<FrameData>();

            // The polygons are copied into a new list here, whereas ApplySettings later keeps a
            // reference to the settings' list.
            _Points = new List<MaskingPoints>(settings.MaskListRegions);

            RendererRun = true;

            PTZRectangle = default;

            // Live frames are requested in BGR24 at the small size and 15 frames per second;
            // UpdateResolution changes the size later.
            _bitmapLiveSource = new BitmapLiveSource(firstItem, BitmapFormat.BGR24)
            {
                FPS = 15,
                Width = MaskingConfig.SmallWidth,
                Height = MaskingConfig.SmallHeight,
            };
            _bitmapLiveSource.SetKeepAspectRatio(true, false);
            _bitmapLiveSource.LiveContentEvent += _bitmapLiveSource_LiveContentEvent;
            // With a single-frame queue the source holds one frame, so a slow handler gets the
            // latest image instead of a backlog.
            _bitmapLiveSource.SingleFrameQueue = true;
            _bitmapLiveSource.Init();

            _bitmapVideoSource = new BitmapVideoSource(firstItem)
            {
                Width = MaskingConfig.SmallWidth,
                Height = MaskingConfig.SmallHeight
            };

            _fqidPlayback = null;
            _bitmapVideoSource.SetKeepAspectRatio(true, false);
            _bitmapVideoSource.Init();
            _bitmapVideoSource.GetAtOrBefore(DateTime.Now);

            oldPlaybackTime = DateTime.MinValue;

            // In live mode the live feed starts; otherwise the current time is set as pending, so
            // the sub thread fetches a playback frame right away.
            if (EnvironmentManager.Instance.Mode == Mode.ClientLive)
            {
                _bitmapLiveSource.LiveModeStart = true;
            }
            else
            {
                oldPlaybackTime = DateTime.Now;
            }

            // register message receivers for playback time, playback commands and mode changes
            _MessageReceiverPlaybackTime = EnvironmentManager.Instance.RegisterReceiver(
                new MessageReceiver(_MessageReceiverPlaybackTime_Received),
                new VideoOS.Platform.Messaging.PlaybackControllerFilter(StringTable.GetString1(), _fqidPlayback));

            _MessageReceiverPlaybackCommand = EnvironmentManager.Instance.RegisterReceiver(
                new MessageReceiver(_MessageReceiverPlaybackCommand_Received),
                new VideoOS.Platform.Messaging.PlaybackControllerFilter(StringTable.GetString2(), _fqidPlayback));

            _MessageReceiverModeChanged = EnvironmentManager.Instance.RegisterReceiver(
                new MessageReceiver(_MessageReceiverModeChanged_Received),
                new VideoOS.Platform.Messaging.MessageIdFilter(VideoOS.Platform.Messaging.MessageId.System.ModeChangedIndication));

            // The sub thread runs until stop is requested; it fetches playback frames and shows
            // detection results.
            subThread = new Thread(new ThreadStart(SubThreadTask));
            subThread.Start();

        }


        private object _MessageReceiverModeChanged_Received(Message arg1, FQID arg2, FQID arg3)
        {
            // The message data is the new mode.
            ApplyMode((Mode)arg1.Data);

            return null;
        }

        /// <summary>
        /// Switches which source is active and restarts rendering; the crop is reset so
        /// UpdateZoomRectangle applies it to the now-active source.
        /// </summary>
        private void ApplyMode(Mode _mode)
        {
            if (_mode == Mode.ClientLive)
            {
                // A background learned before leaving live mode no longer matches the scene, so
                // CloakFrame starts over.
                resetBackground = true;
                _bitmapLiveSource.LiveModeStart = true;
            }
            else
            {
                _bitmapLiveSource.LiveModeStart = false;
            }
            RendererRun = true;
            PTZRectangle = default;
            ClearOverlays();
        }

        private object _MessageReceiverPlaybackTime_Received(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            // Only the latest time is kept, so a burst of time messages leads to one fetch of the
            // newest position.
            oldPlaybackTime = (DateTime)message.Data;
            return null;
        }



        /// <summary>
        /// Sub thread task
        /// </summary>
        private void SubThreadTask()
        {

            // Support for requesting new images
            bool skipThread = false;
            // Last fetched playback time, kept so a change of digital zoom can request the same
            // frame again with the new crop.
            DateTime previousTime = DateTime.MinValue;

            try
            {
                List<List<double>> lastAIobj = new List<List<double>>();

                while (!IsStopRequested())
                {
                    if (skipThread)
                    {
                        // After a playback fetch fails the thread pauses before it goes on with
                        // the detection queue and later playback times.
                        Thread.Sleep(3000);
                        skipThread = false;
                        continue;
                    }
                    else
                    {
                        bool playbackHandled = false;

                        if (_bitmapVideoSource != null)
                        {
                            if (oldPlaybackTime != DateTime.MinValue)
                            {
                                // Playback frames are fetched only while the live feed is not
                                // running.
                                if (_bitmapLiveSource == null || (_bitmapLiveSource != null && _bitmapLiveSource.LiveModeStart == false))
                                {
                                    DateTime _playbackTime = oldPlaybackTime;
                                    DateTime playbackLocal = _playbackTime.ToLocalTime();
                                    DateTime nowLocal = DateTime.Now.ToLocalTime();
                                    // Clearing before the fetch means a time that arrives during
                                    // the slow fetch is kept for the next iteration.
                                    oldPlaybackTime = DateTime.MinValue;
                                    previousTime = _playbackTime;
                                    // Example: with a 7-day window, a frame from 3 calendar days
                                    // ago gives 3 < 7 and is left uncloaked, while one from 7 days
                                    // ago gives 7 < 7 false and is cloaked. Dates are compared, so
                                    // the time of day does not matter.
                                    if (_permissions.NumberOfPlaybackDays > 0)
                                    {
                                        if ((nowLocal.Date - playbackLocal.Date).TotalDays < _permissions.NumberOfPlaybackDays)
                                        {
                                            // overlayShown is true while an overlay may be showing;
                                            // it is cleared once here so the overlay is removed
                                            // only on the first uncloaked frame.
                                            if (!overlayShown)
                                            {
                                                // These continues also skip the zoom check at the
                                                // end of the loop.
                                                continue;
                                            }
                                            else
                                            {
                                                overlayShown = false;
                                                ClearOverlays();
                                                Thread.Sleep(10);
                                                continue;
                                            }
                                        }
                                    }

                                    try
                                    {
                                        // The frame is read at or before the requested local time,
                                        // at the crop and size set on the video source.
                                        BitmapData bitmapData = (BitmapData)_bitmapVideoSource.GetAtOrBefore(playbackLocal);

                                        if (bitmapData != null)
                                        {
                                            ProcessBitmapData(ref bitmapData);
                                            bitmapData.Dispose();
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // The next iteration pauses for three seconds instead of
                                        // retrying at once.
                                        skipThread = true;
                                    }
                                    // A handled playback time uses up this iteration, so the
                                    // detection queue waits until the next one.
                                    playbackHandled = true;
                                }
                            }
                        }

                        if (!playbackHandled)
                        {
                            // This queue is filled by EnqueueFrame from the detection thread; both
                            // sides change it only under its lock.
                            if (_nmsQueueUpdate.Count > 0)
                            {
                                FrameData _newFrame;
                                lock (_nmsQueueUpdate)
                                {
                                    _newFrame = _nmsQueueUpdate.Dequeue();
                                }

                                try
                                {
                                    if (_newFrame.Output != null)
                                    {
                                        // The native tracker gets the blob data, both sizes and
                                        // the three class flags, and returns a pointer to an ANSI
                                        // string.
                                        string detectionText = Marshal.PtrToStringAnsi(ObjectDetector.CSEvlelorObjectDetection_TrackCamera(_newFrame.Output.Data, _newFrame.TargetSize, _newFrame.SourceSize, detectionClass.IsHead, detectionClass.IsBody, detectionClass.IsNumberPlate));

                                        // Text equal to this table string means no detections, and
                                        // the last box list is cleared. Any other text is split on
                                        // ';', and each entry longer than seven characters becomes
                                        // a list of numbers split on ','. Example: "10,20,30,40,1"
                                        // gives [10, 20, 30, 40, 1].
                                        if (detectionText != StringTable.GetString4())
                                        {

                                            List<List<double>> boxes = new List<List<double>>();

                                            string[] entries = detectionText.Split(';');
                                            foreach (string entry in entries)
                                            {
                                                if (entry.Length > 7)
                                                {
                                                    boxes.Add(entry.Split(',').Select(Double.Parse).ToList());
                                                }

                                            }
                                            lastAIobj = boxes;
                                            // Masks the boxes directly in the frame's Source
                                            // image, which is what gets shown below.
                                            updateRectMask(ref _newFrame, boxes);
                                        }
                                        else
                                        {
                                            lastAIobj.Clear();
                                        }

                                        // AI hint
                                        if (isDev)
                                        {
                                            // Counts frames until the wall-clock second changes,
                                            // then shows that count as the rate for the previous
                                            // second.
                                            framesThisSecond++;
                                            if (DateTime.Now.Second != currentSecond)
                                            {
                                                currentSecond = DateTime.Now.Second;

                                                framesLastSecond = framesThisSecond;
                                                framesThisSecond = 0;
                                            }

                                            Cv2.PutText(_newFrame.Source, StringTable.GetString5() + framesLastSecond.ToString(), new OpenCvSharp.Point(10, 100), HersheyFonts.HersheySimplex, 1d, new Scalar(255, 255, 255), 2, LineTypes.Link8, false);
                                        }


                                        // No overlay is drawn once stop is requested, so Stop's
                                        // clearing is not undone.
                                        if (!IsStopRequested())
                                        {
                                            using (Bitmap bitmap = BitmapConverter.ToBitmap(_newFrame.Source))
                                            {
                                                ShowOverlay(bitmap, false);
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // Disposed after the try, so a frame whose parsing or masking
                                // throws is still released.
                                _newFrame.Dispose();
                            }
                            else
                            {
                                // Short idle wait while no detection result is queued.
                                Thread.Sleep(10);
                            }
                        }


                        // Request the playback frame again when the digital zoom changed
                        if (UpdateZoomRectangle() && !_bitmapLiveSource.LiveModeStart)
                        {
                            // Setting the last time as pending again makes the next iteration
                            // fetch the same playback frame with the new crop.
                            oldPlaybackTime = previousTime;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // set thread related state variable
            subThread = null;
        }


        /// <summary>
        /// Setting regionMasksBuilt to false makes the next ApplyRegionMasks call rebuild the
        /// region masks from the new polygons.
        /// </summary>
        public void ApplySettings(RedactionSettings _settings)
        {
            learningRate = 1 - (_settings.Threshold / 1000d);
            // The list is held by reference, so later changes to the settings' list reach the next
            // mask rebuild.
            _Points = _settings.MaskListRegions;
            degreeOfBlur = _settings.DegreeOfBlur;
            regionMasksBuilt = false;
            detectionClass = _settings.Detections;
            hasAI = _settings.IsAIEnable;
        }

        /// <summary>
        /// Hands a frame to the sub thread; calls made after stop is requested are ignored.
        /// </summary>
        public void EnqueueFrame(FrameData _new)
        {
            try
            {
                if (IsStopRequested() == false)
                {
                    lock (_nmsQueueUpdate)
                    {
                        _nmsQueueUpdate.Enqueue(_new);

                        // keep the queue short to avoid holding onto image frames
                        if (_nmsQueueUpdate.Count > 5)
                        {
                            // Example: enqueuing a sixth frame disposes the oldest, so at most
                            // five remain.
                            _nmsQueueUpdate.Dequeue().Dispose();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Runs for each live frame. It wraps the frame's pixels in a Mat, runs Processing on it
        /// and disposes the content. Frames are dropped while stopping, while another frame is
        /// being processed, or when too many blobs are waiting.
        /// </summary>
        private void _bitmapLiveSource_LiveContentEvent(object sender, EventArgs e)
        {
            try
            {

                // default source skip
                if (IsStopRequested() == true || RendererRun == false)
                {
                    (e as LiveContentEventArgs)?.LiveContent?.Dispose();
                    return;
                }

                FrameData _new;

                // When more than five blobs are waiting, the oldest is dropped and this frame is
                // skipped as well, so detection is not fed faster than it drains.
                if (_mainFrameQueue.Count > 5)
                {
                    if (_mainFrameQueue.TryDequeue(out _new))
                    {
                        _new.Dispose();
                    }
                    (e as LiveContentEventArgs)?.LiveContent?.Dispose();
                    return;
                }



                if (needPTZReset)
                {
                    needPTZReset = false;
                    PTZRectangle = default;
                }


                var args = e as LiveContentEventArgs;
                if (args != null)
                {
                    if (args.LiveContent != null)
                    {
                        LiveSourceBitmapContent _liveSourceBitmapContent = args.LiveContent as LiveSourceBitmapContent;
                        if (_liveSourceBitmapContent != null)
                        {
                            // Blocks re-entry until this frame is finished; the flag is set true
                            // again after the try, even when processing throws.
                            RendererRun = false;

                            int _width = _liveSourceBitmapContent.GetPlaneWidth(0);
                            int _height = _liveSourceBitmapContent.GetPlaneHeight(0);
                            int _stride = _liveSourceBitmapContent.GetPlaneStride(0);
                            IntPtr _ptr = _liveSourceBitmapContent.GetPlanePointer(0);

                            // The Mat wraps the content's buffer without copying, so every use of
                            // the pixels has to end before the content is disposed below;
                            // Processing clones the frame before queuing it.
                            Mat cvFrame = Mat.FromPixelData(_height, _width, MatType.CV_8UC3, _ptr, _stride);
                            if (cvFrame != null && !cvFrame.Empty())
                            {
                                Processing(cvFrame);
                                cvFrame.Dispose();
                            }

                            _liveSourceBitmapContent.Dispose();
                        }

                        args.LiveContent.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception dialog is shown for a live-frame failure, and the next frame is
                // still accepted.
                EnvironmentManager.Instance.ExceptionDialog(StringTable.GetString6(), ex);
            }

            RendererRun = true;
        }

        private object _MessageReceiverPlaybackCommand_Received(VideoOS.Platform.Messaging.Message message, FQID dest, FQID sender)
        {
            // Handles the viewer's step and jump commands by fetching the matching frame directly
            // from the video source.
            PlaybackCommandData playbackData = message.Data as PlaybackCommandData;
            if (playbackData != null && _bitmapVideoSource != null)
            {
                try
                {
                    BitmapData sample = null;
                    string command = playbackData.Command;
                    // Each recognised command string from the table selects one navigation call;
                    // any other command leaves sample null, and nothing happens.
                    if (command == StringTable.GetString7())
                    {
                        sample = _bitmapVideoSource.GetBegin();
                    }
                    else if (command == StringTable.GetString8())
                    {
                        sample = _bitmapVideoSource.GetEnd();
                    }
                    else if (command == StringTable.GetString9())
                    {
                        sample = _bitmapVideoSource.GetPreviousSequence();
                    }
                    else if (command == StringTable.GetString10())
                    {
                        sample = _bitmapVideoSource.GetNextSequence();
                    }
                    else if (command == StringTable.GetString11())
                    {
                        sample = _bitmapVideoSource.GetPrevious();
                    }
                    else if (command == StringTable.GetString12())
                    {
                        sample = _bitmapVideoSource.GetNext() as BitmapData;
                    }

                    if (sample != null)
                    {
                        DateTime playbackLocal = sample.DateTime.ToLocalTime();
                        DateTime nowLocal = DateTime.Now.ToLocalTime();

                        // Same day-window rule as the sub thread but with no check for a positive
                        // window. With zero days, a frame from today or earlier gives a difference
                        // of 0 or more, and it is cloaked.
                        if ((nowLocal.Date - playbackLocal.Date).TotalDays < _permissions.NumberOfPlaybackDays)
                        {
                            if (overlayShown)
                            {
                                overlayShown = false;
                                ClearOverlays();
                            }
                        }
                        else
                        {
                            ProcessBitmapData(ref sample);
                        }

                        sample.Dispose();
                    }
                }
                catch (Exception)
                {

                }
            }

            return null;
        }

        /// <summary>
        /// Prepares one frame. With AI on it builds a square, zero-padded DNN input and queues it
        /// with a copy of the frame; with AI off it cloaks and shows the frame at once.
        /// </summary>
        private void Processing(Mat cvFrame)
        {

            try
            {
                if (!cvFrame.Empty())
                {
                    int originalWidth = cvFrame.Width;
                    int originalHeight = cvFrame.Height;
                    double originalAspectRatio = (double)originalWidth / originalHeight;

                    int newWidth = originalWidth;
                    int newHeight = originalHeight;

                    Mat resized = new Mat();

                    // If width is wider than our target size, scale down
                    if (originalWidth > MaskingConfig.DnnInputSize)
                    {
                        newWidth = MaskingConfig.DnnInputSize;
                        // Calculate the new height to maintain the aspect ratio
                        newHeight = (int)(MaskingConfig.DnnInputSize / originalAspectRatio);

                        Cv2.Resize(cvFrame, resized, new OpenCvSharp.Size(newWidth, newHeight), 0, 0, InterpolationFlags.Linear);
                    }
                    else
                    {
                        resized = cvFrame;
                    }

                    int sizeMax = Math.Max(newWidth, newHeight);

                    // Create a black square of the larger side
                    Mat square = Mat.Zeros(sizeMax, sizeMax, MatType.CV_8UC3);

                    // Padding is used only when the sides differ by more than 20%. Example:
                    // 416×234 has 416 > 1.2 × 234 = 280.8, so it is copied into the top-left of a
                    // 416×416 black square; a near-square frame is passed on as it is.
                    if (sizeMax > 1.2 * newWidth || sizeMax > 1.2 * newHeight)
                    {
                        // Copy the resized image into the top-left corner of the square
                        resized.CopyTo(new Mat(square, new Rect(0, 0, newWidth, newHeight)));
                    }
                    else
                    {
                        square = cvFrame;
                    }

                    if (hasAI)
                    {
                        // While AI is on the background is not updated, so it is marked stale for
                        // when CloakFrame takes over again.
                        resetBackground = true;

                        // queue overflow prevention
                        FrameData _new;
                        if (_mainFrameQueue.Count > 5 && _mainFrameQueue.TryDequeue(out _new))
                        {
                            _new.Dispose();
                        }

                        // AI - Yolo 416 blob for object detection
                        _mainFrameQueue.Enqueue(new FrameData(ViewId, cvFrame.Clone(), CvDnn.BlobFromImage(square, 0.00392156862745098, new OpenCvSharp.Size(MaskingConfig.DnnInputSize, MaskingConfig.DnnInputSize), new Scalar(0, 0, 0), true, false), resized.Width, resized.Height, square.Width, square.Height, null));
                    }
                    else
                    {
                        // Blobs queued while AI was on are discarded, so no stale detections are
                        // shown after switching.
                        if (_mainFrameQueue.Count > 0)
                        {
                            FrameData _new;
                            while (_mainFrameQueue.TryDequeue(out _new))
                            {
                                _new.Dispose();
                            }
                        }
                        // Cloaks the frame in place, and the same Mat is then converted for the
                        // overlay.
                        CloakFrame(ref cvFrame);


                        if (!IsStopRequested())
                        {
                            using (Bitmap manipulated = BitmapConverter.ToBitmap(cvFrame))
                            {
                                if (manipulated.Width > 0)
                                {
                                    ShowOverlay(manipulated, false);
                                }
                            }
                        }
                    }

                    resized.Release();
                    square.Release();

                    cvFrame.Dispose();
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Draws each detected box, or a circle for class 1, into a mask at source resolution, adds
        /// the configured regions, then pixelates or blacks out the masked pixels in
        /// _newFrame.Source.
        /// </summary>
        private void updateRectMask(ref FrameData _newFrame, List<List<double>> detections)
        {

            // Maps detector coordinates to source pixels. Example: a 1280-column source with a
            // width of 416 gives scaleX ≈ 3.08, so a box x of 100 becomes 307.
            float scaleX = (float)_newFrame.Source.Cols / _newFrame.Width;
            float scaleY = (float)_newFrame.Source.Rows / _newFrame.Height;

            Mat newMask = new Mat(_newFrame.Source.Rows, _newFrame.Source.Cols, MatType.CV_8UC1, new Scalar(0, 0, 0)); // mask, black first

            foreach (var newRegion in detections)
            {
                // Entries hold x, y, width and height first; the fifth value picks the shape.
                var r = new OpenCvSharp.Rect((int)(newRegion[0] * scaleX), (int)(newRegion[1] * scaleY), (int)(newRegion[2] * scaleX), (int)(newRegion[3] * scaleY));

                if ((int)newRegion[4] == 1)
                {
                    // head: mask a circle around the box
                    double radius = (Math.Max(r.Width, r.Height) * 1.5) / 2;

                    newMask.Circle(((r.X + (r.X + r.Width)) / 2), ((r.Y + (r.Y + r.Height)) / 2), (int)radius, new Scalar(255, 255, 255), -1, LineTypes.Link8, 0);
                }
                else
                {
                    // standard box
                    newMask.Rectangle(r, new Scalar(255, 255, 255), -1, LineTypes.Link8, 0);
                }
            }

            Mat simple = Mat.Zeros(_newFrame.Source.Size(), MatType.CV_8UC3);

            // Region masks are merged at source size, so blur regions are covered and keep regions
            // are cleared even with no detections.
            ApplyRegionMasks(ref newMask, _newFrame.Source.Size());

            if (!_permissions.IsSolidColor)
            {
                // pixelate: scale down to 50x50 and back up
                Cv2.Resize(_newFrame.Source, simple, new OpenCvSharp.Size(50, 50), 0, 0, InterpolationFlags.Nearest);
                Cv2.Resize(simple, simple, _newFrame.Source.Size(), 0, 0, InterpolationFlags.Linear);
                simple.CopyTo(_newFrame.Source, newMask);
            }
            else
            {
                // ANDing with an all-zero image turns every masked pixel black.
                Cv2.BitwiseAnd(_newFrame.Source, simple, _newFrame.Source, newMask);
            }

            simple.Dispose();
            newMask.Dispose();
        }

        // Converts BitmapData (video source) into a Mat and processes it
        private void ProcessBitmapData(ref BitmapData _bitmapData)
        {
            int imageWidth = _bitmapData.GetPlaneWidth(0);
            int imageHeight = _bitmapData.GetPlaneHeight(0);
            int strideLenght = _bitmapData.GetPlaneStride(0);
            IntPtr pointer = _bitmapData.GetPlanePointer(0);

            // Like the live path, the Mat wraps the BitmapData's pixels; callers dispose the
            // BitmapData only after this returns.
            Mat oneFrameImage = Mat.FromPixelData(imageHeight, imageWidth, MatType.CV_8UC3, pointer, strideLenght);

            Processing(oneFrameImage);
        }

        /// <summary>
        /// Reads each viewer's digital-zoom rectangle on the UI thread and, when it differs from
        /// the last applied one, sets it as the crop of the active source. Returns whether any crop
        /// changed.
        /// </summary>
        private bool UpdateZoomRectangle()
        {
            bool zoomChanged = false;

            // Pass the invocation to main thread to read the viewer zoom
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (EvneNorDefinition.ImageViewerAddOns.ContainsKey(ViewId) == true)
                {
                    foreach (var view in EvneNorDefinition.ImageViewerAddOns[ViewId])
                    {
                        if (!IsStopRequested())
                        {
                            // All six fields are compared, so a change in the reference size alone
                            // also counts as a new zoom.
                            if (PTZRectangle.Left != view.DigitalZoomRectangle.Left || PTZRectangle.Right != view.DigitalZoomRectangle.Right || PTZRectangle.Top != view.DigitalZoomRectangle.Top || PTZRectangle.Bottom != view.DigitalZoomRectangle.Bottom || PTZRectangle.RefWidth != view.DigitalZoomRectangle.RefWidth || PTZRectangle.RefHeight != view.DigitalZoomRectangle.RefHeight)
                            {

                                PTZRectangle = view.DigitalZoomRectangle;

                                // Edges and sizes are turned into fractions of the reference size,
                                // which is the form SetCropRectangle takes here.
                                double left = PTZRectangle.Left / PTZRectangle.RefWidth;
                                double top = PTZRectangle.Top / PTZRectangle.RefHeight;
                                double width = (PTZRectangle.Right - PTZRectangle.Left) / PTZRectangle.RefWidth;
                                double height = (PTZRectangle.Bottom - PTZRectangle.Top) / PTZRectangle.RefHeight;
                                // Only the active source gets the crop; ApplyMode resets
                                // PTZRectangle so a mode switch applies it to the other source.
                                if (_bitmapLiveSource.LiveModeStart == true)
                                {
                                    _bitmapLiveSource.SetCropRectangle(left, top, width, height);
                                }
                                else
                                {
                                    _bitmapVideoSource.SetCropRectangle(left, top, width, height);
                                }

                                zoomChanged = true;
                            }
                        }
                    }
                }
            }));

            return zoomChanged;
        }

        /// <summary>
        /// Letterboxes the image onto a black canvas with the target's aspect ratio, keeping the
        /// original pixels centred. Example: a 400×300 image with a 16:9 target gives a 533×300
        /// canvas with the image drawn at x = 66.
        /// </summary>
        public Bitmap ResizeToFit(Bitmap imgToResize, double targetWidth, double targetHeight)
        {
            double originalRatio = targetWidth / targetHeight;
            double sourceRatio = (double)imgToResize.Width / imgToResize.Height;
            int width = imgToResize.Width;
            int newHeight = imgToResize.Height;

            if (sourceRatio > originalRatio)
            {
                newHeight = (int)(imgToResize.Width / originalRatio);
            }
            else if (sourceRatio < originalRatio)
            {
                width = (int)(imgToResize.Height * originalRatio);
            }

            Bitmap newImage = new Bitmap(width, newHeight);

            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.Clear(Color.Black);
                int x = (width - imgToResize.Width) / 2;
                int y = (newHeight - imgToResize.Height) / 2;
                g.DrawImage(imgToResize, x, y, imgToResize.Width, imgToResize.Height);
            }

            return newImage;
        }

        /// <summary>
        /// Sets the bitmap as this processor's overlay layer on every viewer of ViewId, or clears
        /// that layer once stop is requested. Invoke waits for the UI thread, so callers may
        /// dispose the bitmap right after this returns.
        /// </summary>
        private void ShowOverlay(Bitmap manipulated, bool forceReset)
        {
            // Pass the invocation to main thread to do the UI update
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (EvneNorDefinition.ImageViewerAddOns.ContainsKey(ViewId) == true)
                {
                    foreach (var view in EvneNorDefinition.ImageViewerAddOns[ViewId])
                    {
                        if (IsStopRequested() == false)
                        {
                            // Marks that an overlay may now be showing, so the playback paths know
                            // to clear it.
                            overlayShown = true;
                            forceReset = false;
                            if (manipulated != null)
                            {
                                view.SetOverlay(manipulated, OverlayLevel, false, false, true, 0, System.Windows.Forms.DockStyle.Bottom, System.Windows.Forms.DockStyle.Left, 0, 0);
                            }
                        }
                        else if (forceReset == false || IsStopRequested())
                        {
                            forceReset = true;
                            view.ClearOverlay(OverlayLevel);
                        }

                    }

                }
            }));
        }

        // Combines the mask with the configured include (blur) and exclude regions
        private void ApplyRegionMasks(ref Mat mask, OpenCvSharp.Size size)
        {
            // Resizing keeps the current masks usable at a new size; they are rebuilt below only
            // when regionMasksBuilt is false.
            if (maskingIN.Size() != size)
            {
                Cv2.Resize(maskingIN, maskingIN, size, 0, 0, InterpolationFlags.Linear);
            }

            if (maskingEX.Size() != size)
            {
                Cv2.Resize(maskingEX, maskingEX, size, 0, 0, InterpolationFlags.Linear);
            }

            if (!regionMasksBuilt)
            {
                regionMasksBuilt = true;
                maskingEX = Mat.Ones(size, MatType.CV_8UC1);
                maskingIN = Mat.Zeros(size, MatType.CV_8UC1);

                List<List<OpenCvSharp.Point>> blurRegions = new List<List<OpenCvSharp.Point>>();
                List<List<OpenCvSharp.Point>> keepRegions = new List<List<OpenCvSharp.Point>>();

                // regions are defined on a 640x480 reference frame
                double scaleX = size.Width / (double)MaskingConfig.SmallWidth;
                double scaleY = size.Height / (double)MaskingConfig.SmallHeight;

                for (int i = 0; i < _Points.Count; i++)
                {
                    if (_Points[i].Points != null)
                    {
                        List<OpenCvSharp.Point> polygon = new List<OpenCvSharp.Point>();
                        for (int p = 0; p < _Points[i].Points.Count; p++)
                        {
                            polygon.Add(new OpenCvSharp.Point(_Points[i].Points[p].X * scaleX, _Points[i].Points[p].Y * scaleY));
                        }

                        if (_Points[i].IsBlur)
                        {
                            blurRegions.Add(polygon);
                        }
                        else
                        {
                            keepRegions.Add(polygon);
                        }
                    }
                }

                maskingIN.FillPoly(blurRegions, new Scalar(255), LineTypes.Link8, 0, null);
                maskingEX.FillPoly(keepRegions, new Scalar(0), LineTypes.Link8, 0, null);
            }

            // Blur regions are ORed in first and keep regions ANDed last, so keep regions win over
            // both detections and blur regions.
            Cv2.BitwiseOr(mask, maskingIN, mask, null);
            Cv2.BitwiseAnd(mask, maskingEX, mask, null);
        }


        /// <summary>
        /// Cloaks areas that differ from a slowly learned background. The frame is reduced to the
        /// small size, compared with the running average, turned into a cleaned-up mask, merged
        /// with the regions, scaled back and used to blur or black out output in place.
        /// </summary>
        public void CloakFrame(ref Mat output)
        {
            Mat mat2 = new Mat();
            Mat mat3 = new Mat();
            Mat mask = new Mat();

            Cv2.Resize(output, mask, new OpenCvSharp.Size(MaskingConfig.SmallWidth, MaskingConfig.SmallHeight), 0, 0, InterpolationFlags.Linear);
            mask.ConvertTo(mat3, MatType.CV_32FC3);
            DateTime now = DateTime.Now;
            // The background is also restarted during the first second after midnight, on every
            // call in that second.
            if (resetBackground || (now.Second == 0 && now.Hour == 0 && now.Minute == 0))
            {
                mat3.CopyTo(averageAry);
                resetBackground = false;
            }

            // The background can have another size than the small frame, so it is resized before
            // AccumulateWeighted and Absdiff, which need equal sizes.
            if (averageAry.Size() != mat3.Size())
            {
                Cv2.Resize(averageAry, averageAry, mat3.Size(), 0, 0, InterpolationFlags.Linear);
            }

            if (now.Second != previousSec)
            {
                // Blends the current frame into the background by learningRate once per second, so
                // slow changes are absorbed and sudden ones stand out.
                Cv2.AccumulateWeighted(mat3, averageAry, learningRate, null);
                previousSec = (Byte)now.Second;
            }

            Mat mat1 = new Mat();
            Cv2.Absdiff(mat3, averageAry, mat1);
            Cv2.GaussianBlur(mat1, mat1, new OpenCvSharp.Size(3, 3), 0, 0, BorderTypes.Reflect101);
            // Example: with the threshold of 35, a channel differing by 40 becomes 255 and one
            // differing by 20 becomes 0.
            Cv2.Threshold(mat1, mat1, movingThreshold, 255, ThresholdTypes.Binary);
            mat1.ConvertTo(mat1, MatType.CV_8UC1);
            // Copies the small frame's pixels where the difference mask is set, then reduces them
            // to one channel with small values.
            mask.CopyTo(mat2, mat1);
            Cv2.CvtColor(mat2, mat2, ColorConversionCodes.RGB2GRAY);
            Cv2.BitwiseAnd(mat2, new Scalar(1), mat2);


            Mat kernel = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(5, 5));
            Mat kernel2 = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(3, 3), new OpenCvSharp.Point(-1, -1));


            // Three 5×5 dilations grow the marked areas so a moving shape is covered with a
            // margin.
            Cv2.Dilate(mat2, mat2, kernel, iterations: 1);
            Cv2.Dilate(mat2, mat2, kernel, iterations: 1);
            Cv2.Dilate(mat2, mat2, kernel, iterations: 1);
            // Any nonzero pixel becomes 255, which gives a plain on/off mask.
            Cv2.Threshold(mat2, mat2, 0.0, 255.0, ThresholdTypes.Binary);
            // Opening with 3×3 removes isolated specks, and closing with 5×5 fills small gaps; the
            // border value 255 counts pixels outside the image as set.
            Cv2.MorphologyEx(mat2, mat2, MorphTypes.Open, kernel2, new OpenCvSharp.Point(-1, -1), 1, BorderTypes.Constant, new Scalar(255, 255, 255));
            Cv2.MorphologyEx(mat2, mat2, MorphTypes.Close, kernel, new OpenCvSharp.Point(-1, -1), 1, BorderTypes.Constant, new Scalar(255, 255, 255));
            ApplyRegionMasks(ref mat2, mat2.Size());

            // The mask is built at the small size, so it is stretched to the output's size before
            // it is applied.
            if (mat2.Size() != output.Size())
            {
                Cv2.Resize(mat2, mat2, output.Size(), 0, 0, InterpolationFlags.Linear);
            }

            if (!_permissions.IsSolidColor)
            {
                Mat mat5 = Mat.Zeros(mat2.Rows, mat2.Cols, mat2.Type());
                // Blurs the whole frame with sigma 15 and copies it back only where the mask is
                // set.
                Cv2.GaussianBlur(output, mat5, new OpenCvSharp.Size(degreeOfBlur, degreeOfBlur), 15, 15, BorderTypes.Reflect101);
                mat5.CopyTo(output, mat2);
                mat5.Dispose();
            }
            else
            {
                // ANDing with zeros blacks out the masked pixels.
                Mat m = Mat.Zeros(output.Size(), MatType.CV_8UC3);
                Cv2.BitwiseAnd(output, m, output, mask: mat2);
                m.Dispose();
            }


            mat2.Dispose();
            mat1.Dispose();
            mat3.Dispose();
            mask.Dispose();
            kernel.Dispose();
            kernel2.Dispose();
        }

        /// <summary>
        /// Maps a viewer width to one of four fixed sizes and resizes both sources only when the
        /// bucket changes. Every call restarts the background.
        /// </summary>
        public void UpdateResolution(double width, double height)
        {
            resetBackground = true;

            int resolution = 0;
            int newWidth = MaskingConfig.QvgaWidth;
            int newHeight = MaskingConfig.QvgaHeight;

            // Example: a width at least VgaWidth but below HdWidth selects bucket 1 and the VGA
            // size.
            if (width < MaskingConfig.VgaWidth)
            {
                resolution = 0;
                newWidth = MaskingConfig.QvgaWidth;
                newHeight = MaskingConfig.QvgaHeight;
            }
            else if (width < MaskingConfig.HdWidth)
            {
                resolution = 1;
                newWidth = MaskingConfig.VgaWidth;
                newHeight = MaskingConfig.VgaHeight;
            }
            else if (width < MaskingConfig.FullHdWidth)
            {
                resolution = 2;
                newWidth = MaskingConfig.HdWidth;
                newHeight = MaskingConfig.HdHeight;
            }
            else
            {
                resolution = 3;
                newWidth = MaskingConfig.FullHdWidth;
                newHeight = MaskingConfig.FullHdHeight;
            }

            // Unchanged buckets skip resizing, so repeated calls with similar widths do not reset
            // the sources.
            if (resolution != selectedResolution)
            {
                selectedResolution = resolution;

                _bitmapLiveSource.Width = newWidth;
                _bitmapLiveSource.Height = newHeight;
                _bitmapLiveSource.SetWidthHeight();

                _bitmapVideoSource.Width = newWidth;
                _bitmapVideoSource.Height = newHeight;
                _bitmapVideoSource.SetWidthHeight();
            }
        }


        /// <summary>
        /// Stop plugin
        /// </summary>
        public void Stop()
        {
            // Each clean-up step is in its own try, so a failure in one does not skip the later
            // steps.
            try
            {
                // Set first, so handlers, the sub thread and EnqueueFrame stop taking new work
                // before resources are released.
                SetStopRequested(true);

                if (_bitmapLiveSource != null)
                {
                    // Unsubscribing before Close stops new frames from reaching the handler during
                    // shutdown.
                    _bitmapLiveSource.LiveContentEvent -= _bitmapLiveSource_LiveContentEvent;
                    _bitmapLiveSource.LiveModeStart = false;
                    _bitmapLiveSource.Close();
                    _bitmapLiveSource = null;
                }

                ClearOverlays();


                // clean up
                FrameData _new;
                // Frames still queued hold image memory, so each is disposed.
                while (_mainFrameQueue.TryDequeue(out _new))
                {
                    _new.Dispose();
                }


                // Taken under the same lock as EnqueueFrame and the sub thread's Dequeue.
                lock (_nmsQueueUpdate)
                {
                    foreach (var frame in _nmsQueueUpdate)
                    {
                        frame.Dispose();
                    }

                    _nmsQueueUpdate.Clear();
                }
            }
            catch
            {

            }

            try
            {
                EnvironmentManager.Instance.UnRegisterReceiver(_MessageReceiverPlaybackTime);
                EnvironmentManager.Instance.UnRegisterReceiver(_MessageReceiverPlaybackCommand);
                EnvironmentManager.Instance.UnRegisterReceiver(_MessageReceiverModeChanged);

                _MessageReceiverPlaybackTime = null;
                _MessageReceiverPlaybackCommand = null;
                _MessageReceiverModeChanged = null;

                _fqidPlayback = null;

                if (_bitmapVideoSource != null)
                {
                    _bitmapVideoSource.Close();
                    _bitmapVideoSource = null;
                }
            }
            catch
            {

            }
            try
            {
                // Detach background thread
                if (subThread != null && subThread.IsAlive)
                {
                    subThread.Abort();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Clears the overlay layer on the UI thread and waits until it is done.
        /// </summary>
        private void ClearOverlays()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(ClearOverlaysOnUi));
        }

        /// <summary>
        /// Hands the oldest queued frame to the caller. Returns false when the queue is empty;
        /// otherwise returns hasAI, so a dequeued frame comes with false once AI is off.
        /// </summary>
        public bool TryGetFrame(ref FrameData frame)
        {
            try
            {
                if (_mainFrameQueue.Count > 0)
                {
                    _mainFrameQueue.TryDequeue(out frame);
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // A failure is reported in a message box and an exception dialog, and the method
                // still returns hasAI.
                System.Windows.MessageBox.Show(ex.Message);
                EnvironmentManager.Instance.ExceptionDialog(StringTable.GetString13(), ex);
            }
            return hasAI;
        }

        /// <summary>
        /// Has to run on the UI thread; ClearOverlays dispatches it there.
        /// </summary>
        private void ClearOverlaysOnUi()
        {
            if (EvneNorDefinition.ImageViewerAddOns.ContainsKey(ViewId))
            {
                foreach (ImageViewerAddOn view in EvneNorDefinition.ImageViewerAddOns[ViewId])
                {
                    view.ClearOverlay(OverlayLevel);
                }
            }
        }
    }
}
