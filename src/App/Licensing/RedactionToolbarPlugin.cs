using System;
using System.Collections.Generic;
using VideoOS.Platform.Client;
using VideoOS.Platform;
using EvneNor;

namespace App.Licensing
{
	/// <summary>
	/// Toolbar plugin that adds the redaction button to camera view items
	/// </summary>
	internal class RedactionToolbarPlugin : ViewItemToolbarPlugin
    {
        public override Guid Id
        {
            // The plugin's identity reuses the server item ID from the definition, so both must
            // stay in step.
            get { return EvneNorDefinition.serverItemId; }
        }

        public override string Name
        {
            get { return Localization.StringTable.GetString19(); }
        }

        public override ToolbarPluginOverflowMode ToolbarPluginOverflowMode
        {
            get { return ToolbarPluginOverflowMode.AsNeeded; }
        }  

        public override void Init()
        {
            // Only show up on camera items and in live mode.
            // Hide it when you are in playback
            this.ViewItemToolbarPlaceDefinition.ViewItemIds = new List<Guid>() { ViewAndLayoutItem.CameraBuiltinId };
            this.ViewItemToolbarPlaceDefinition.WorkSpaceIds = new List<Guid>() { ClientControl.LiveBuildInWorkSpaceId };
            this.ViewItemToolbarPlaceDefinition.WorkSpaceStates = new List<WorkSpaceState>() { WorkSpaceState.Normal };
        }

        public override void Close()
        {
        }

        public override ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance()
        {
            // A new instance per view item, each holding its own camera and its own message
            // receiver.
            return new RedactionToolbarInstance();
        }

        public RedactionToolbarPlugin() {
        }

    }


}
