// Stand-in for the VideoOS.Platform SDK's live and playback sources. A camera of the site shows its
// picture: the live source sends it about FPS times a second while live mode is on, and the
// playback source returns it stamped with the asked time within the camera's recording.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using VideoOS.Platform.Data;
using BitmapData = VideoOS.Platform.Data.BitmapData;

namespace VideoOS.Platform.Data
{
    /// <summary>One BGR24 image in unmanaged memory, freed once on Dispose.</summary>
    public class BitmapData : IDisposable
    {
        private IntPtr pixels;
        private readonly int width;
        private readonly int height;
        private readonly int stride;

        internal BitmapData(Bitmap frame, DateTime dateTime)
        {
            DateTime = dateTime;
            width = frame.Width;
            height = frame.Height;
            System.Drawing.Imaging.BitmapData locked = frame.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            stride = locked.Stride;
            byte[] bytes = new byte[stride * height];
            Marshal.Copy(locked.Scan0, bytes, 0, bytes.Length);
            frame.UnlockBits(locked);
            pixels = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, pixels, bytes.Length);
        }

        /// <summary>Takes over the pixels of the frame.</summary>
        protected BitmapData(BitmapData frame)
        {
            DateTime = frame.DateTime;
            width = frame.width;
            height = frame.height;
            stride = frame.stride;
            pixels = Interlocked.Exchange(ref frame.pixels, IntPtr.Zero);
        }

        public DateTime DateTime { get; }

        public int GetPlaneWidth(int plane) => width;
        public int GetPlaneHeight(int plane) => height;
        public int GetPlaneStride(int plane) => stride;
        public IntPtr GetPlanePointer(int plane) => pixels;

        public void Dispose()
        {
            IntPtr toFree = Interlocked.Exchange(ref pixels, IntPtr.Zero);
            if (toFree != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(toFree);
            }
        }
    }

    /// <summary>
    /// Renders a camera's picture at the size last applied, cropped to the zoom rectangle. With
    /// the aspect ratio kept the frame is fitted inside that size, and padded to it with black
    /// only when asked.
    /// </summary>
    public abstract class PictureSource
    {
        private readonly Item camera;
        private Bitmap picture;
        private int appliedWidth;
        private int appliedHeight;
        private bool keepAspectRatio;
        private bool padToSize;
        private RectangleF crop = new RectangleF(0, 0, 1, 1);

        protected PictureSource(Item camera)
        {
            this.camera = camera;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        protected Guid CameraId => camera.FQID.ObjectId;

        public void Init()
        {
            lock (this)
            {
                picture = Site.Current.LoadPicture(CameraId);
                SetWidthHeight();
            }
        }

        public void SetWidthHeight()
        {
            appliedWidth = Width;
            appliedHeight = Height;
        }

        public void SetKeepAspectRatio(bool keepAspectRatio, bool padToSize)
        {
            this.keepAspectRatio = keepAspectRatio;
            this.padToSize = padToSize;
        }

        public void SetCropRectangle(double left, double top, double width, double height)
        {
            crop = new RectangleF((float)left, (float)top, (float)width, (float)height);
        }

        public virtual void Close()
        {
            lock (this)
            {
                picture?.Dispose();
                picture = null;
            }
        }

        /// <summary>The picture as a frame, or null once the source is closed.</summary>
        internal BitmapData Render(DateTime dateTime)
        {
            lock (this)
            {
                if (picture == null)
                {
                    return null;
                }
                RectangleF source = new RectangleF(crop.X * picture.Width, crop.Y * picture.Height, crop.Width * picture.Width, crop.Height * picture.Height);
                Rectangle target = new Rectangle(0, 0, appliedWidth, appliedHeight);
                if (keepAspectRatio)
                {
                    double scale = Math.Min(appliedWidth / source.Width, appliedHeight / source.Height);
                    target.Width = (int)(source.Width * scale);
                    target.Height = (int)(source.Height * scale);
                    if (padToSize)
                    {
                        target.X = (appliedWidth - target.Width) / 2;
                        target.Y = (appliedHeight - target.Height) / 2;
                    }
                }
                Size size = padToSize ? new Size(appliedWidth, appliedHeight) : target.Size;
                using (Bitmap frame = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb))
                {
                    using (Graphics graphics = Graphics.FromImage(frame))
                    {
                        graphics.Clear(Color.Black);
                        graphics.DrawImage(picture, target, source, GraphicsUnit.Pixel);
                    }
                    return new BitmapData(frame, dateTime);
                }
            }
        }
    }

    /// <summary>
    /// The camera records without a break from its retention days ago until now, one frame a
    /// second, in a single sequence. Times are UTC.
    /// </summary>
    public class BitmapVideoSource : PictureSource
    {
        private DateTime position = DateTime.UtcNow;

        public BitmapVideoSource(Item camera) : base(camera)
        {
        }

        /// <summary>The frame at the time picked from the recording's begin and end, if it was recorded.</summary>
        private BitmapData At(Func<DateTime, DateTime, DateTime> pick)
        {
            DateTime end = DateTime.UtcNow;
            DateTime begin = end.AddDays(-Site.Current.RetentionDays(CameraId));
            DateTime time = pick(begin, end);
            if (time < begin || time > end)
            {
                return null;
            }
            position = time;
            return Render(time);
        }

        public BitmapData GetAtOrBefore(DateTime time)
        {
            DateTime utc = time.ToUniversalTime();
            return At((begin, end) => utc > end ? end : utc);
        }

        public BitmapData GetBegin() => At((begin, end) => begin);
        public BitmapData GetEnd() => At((begin, end) => end);
        public BitmapData GetNext() => At((begin, end) => position.AddSeconds(1));
        public BitmapData GetPrevious() => At((begin, end) => position.AddSeconds(-1));

        /// <summary>There is one sequence, so there is none before or after it.</summary>
        public BitmapData GetPreviousSequence() => null;
        public BitmapData GetNextSequence() => null;
    }
}

namespace VideoOS.Platform.Live
{
    public enum BitmapFormat
    {
        BGR24
    }

    public class LiveSourceBitmapContent : BitmapData
    {
        internal LiveSourceBitmapContent(BitmapData frame) : base(frame)
        {
        }
    }

    public class LiveContentEventArgs : EventArgs
    {
        internal LiveContentEventArgs(LiveSourceBitmapContent content)
        {
            LiveContent = content;
        }

        public LiveSourceBitmapContent LiveContent { get; }
        public Exception Exception { get; }
    }

    /// <summary>
    /// While live mode is on, a timer sends a frame about FPS times a second. A frame that comes due
    /// while the last one is still being handled is dropped, so handlers only see the newest.
    /// </summary>
    public class BitmapLiveSource : PictureSource
    {
        private readonly object handling = new object();
        private Timer timer;

        public BitmapLiveSource(Item camera, BitmapFormat format) : base(camera)
        {
        }

        public event EventHandler LiveContentEvent;

        public int FPS { get; set; } = 1;
        public bool SingleFrameQueue { get; set; }

        public bool LiveModeStart
        {
            get => timer != null;
            set
            {
                lock (handling)
                {
                    if (value && timer == null)
                    {
                        timer = new Timer(SendFrame, null, 0, 1000 / Math.Max(FPS, 1));
                    }
                    else if (!value && timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }
                }
            }
        }

        private void SendFrame(object state)
        {
            if (!Monitor.TryEnter(handling))
            {
                return;
            }
            try
            {
                BitmapData frame = timer == null ? null : Render(DateTime.UtcNow);
                if (frame != null)
                {
                    LiveContentEvent?.Invoke(this, new LiveContentEventArgs(new LiveSourceBitmapContent(frame)));
                }
            }
            finally
            {
                Monitor.Exit(handling);
            }
        }

        public override void Close()
        {
            LiveModeStart = false;
            base.Close();
        }
    }
}
