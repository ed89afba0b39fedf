// Stand-in for the VideoOS.Platform SDK's Smart Client types: the client control, the image viewer
// add-on that the host hands to plug-ins, and the view item toolbar plug-in shapes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoOS.Platform.Messaging;

#pragma warning disable CS0067 // The events are raised by the host, which is not part of this stand-in.

namespace VideoOS.Platform.Client
{
    public delegate void NewImageViewerControlHandler(ImageViewerAddOn imageViewerAddOn);

    public class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("5b4a4b8e-3c1e-4f54-9d3c-1a7e7c1f0101");

        public static ClientControl Instance { get; } = new ClientControl();

        public event NewImageViewerControlHandler NewImageViewerControlEvent;
    }

    public class ImageDisplayedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One image viewer of the host. The host sets its camera, sizes and zoom; the overlays that
    /// plug-ins set are kept per level.
    /// </summary>
    public class ImageViewerAddOn
    {
        private readonly Dictionary<int, Bitmap> overlays = new Dictionary<int, Bitmap>();

        public event EventHandler CloseEvent;
        public event EventHandler UserControlSizeOrLocationChangedEvent;

        public FQID CameraFQID { get; set; }
        public System.Windows.Size PaintSizeWpf { get; set; }
        public System.Windows.Size ImageSizeWpf { get; set; }
        public bool IndependentPlaybackEnabled { get; set; } = true;
        public PTZRectangleCommandData DigitalZoomRectangle { get; set; }

        /// <summary>A copy of the bitmap is kept, so the caller may dispose its own.</summary>
        public void SetOverlay(Bitmap overlay, int level, bool scaleToFit, bool keepAspectRatio, bool topMost, double margin,
            DockStyle verticalDock, DockStyle horizontalDock, double horizontalOffset, double verticalOffset)
        {
            lock (overlays)
            {
                ClearOverlay(level);
                overlays[level] = new Bitmap(overlay);
            }
        }

        public void ClearOverlay(int level)
        {
            lock (overlays)
            {
                if (overlays.TryGetValue(level, out Bitmap old))
                {
                    old.Dispose();
                    overlays.Remove(level);
                }
            }
        }
    }

    public enum ToolbarPluginOverflowMode
    {
        AsNeeded
    }

    public enum WorkSpaceState
    {
        Normal
    }

    public static class ViewAndLayoutItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("5b4a4b8e-3c1e-4f54-9d3c-1a7e7c1f0102");
    }

    /// <summary>Where the host places a toolbar plug-in's button.</summary>
    public class ViewItemToolbarPlaceDefinition
    {
        public List<Guid> ViewItemIds { get; set; } = new List<Guid>();
        public List<Guid> WorkSpaceIds { get; set; } = new List<Guid>();
        public List<WorkSpaceState> WorkSpaceStates { get; set; } = new List<WorkSpaceState>();
    }

    public abstract class ViewItemToolbarPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract ToolbarPluginOverflowMode ToolbarPluginOverflowMode { get; }
        public ViewItemToolbarPlaceDefinition ViewItemToolbarPlaceDefinition { get; } = new ViewItemToolbarPlaceDefinition();

        public abstract void Init();
        public abstract void Close();
        public abstract ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance();
    }

    /// <summary>One button on one view item; the host shows its title, tooltip and icon.</summary>
    public abstract class ViewItemToolbarPluginInstance
    {
        public bool Enabled { get; set; } = true;
        public string Title { get; set; }
        public string Tooltip { get; set; }
        public Image Icon { get; set; }

        public abstract void Init(Item viewItem, Item cameraItem);
        public abstract void Activate();
        public abstract void Close();
    }
}
