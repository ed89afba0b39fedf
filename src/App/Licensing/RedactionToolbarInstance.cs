/*
 * Drives the redaction toggle button on one camera view item. Init stores the view and camera
 * items and disables the button when the current rights forbid switching redaction. It then sets
 * the icon by whether the overlay manager holds a session for this item's channel ID, which is
 * read from a view item property. Init also registers for settings messages, which the manager
 * posts on add and remove, so the icon follows the session state; Close unregisters. Activate
 * posts a reload request carrying the channel ID and a mosaic-only flag, leaving the toggle itself
 * to the handler of that message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Client;
using EvneNor;
using Message = VideoOS.Platform.Messaging.Message;

namespace App.Licensing
{
	/// <summary>
	/// Instance of the redaction button on a camera view item (toggle)
	/// </summary>
	internal class RedactionToolbarInstance : ViewItemToolbarPluginInstance
	{
		private Item viewItem;
		private Item cameraItem; // Camera item

		/// <summary>
		/// Handle returned by RegisterReceiver in Init; Close passes it back to unregister.
		/// </summary>
		private object receiverHandle;

		public override void Init(Item myItem, Item cameraItem)
		{
			this.viewItem = myItem;
			this.cameraItem = cameraItem;

			if (!EvneNorDefinition.currentRights.IsSwitchingRedactionAllowed)
			{
				this.Enabled = false;
			}

			base.Title = Localization.StringTable.GetString19();
			base.Tooltip = Localization.StringTable.GetString63();
			// The property value is the channel ID, the same key the overlay manager's Contains
			// takes.
			this.UpdateIcon(this.viewItem.Properties[Localization.StringTable.GetString64()]);

			receiverHandle = EnvironmentManager.Instance.RegisterReceiver(
				OnSettingsChanged,
				new MessageIdFilter(EvneNorDefinition.settingsKey)
			);
		}

		private object OnSettingsChanged(Message message, FQID sender, FQID originalSender)
		{
			string channelID = message.Data as string;
			string ourID = this.viewItem.Properties[Localization.StringTable.GetString64()];
			// Messages for other channels, or with non-string data, are ignored, so each button
			// reacts only to its own channel.
			if (channelID != null && channelID == ourID)
			{
				this.UpdateIcon(channelID);
			}
			return null;
		}

		private void UpdateIcon(string channelID)
		{
			bool enabled = false;

			// With no overlay manager, enabled stays false and the gray icon is used.
			if (EvneNorDefinition.overlayManager != null)
			{
				enabled = EvneNorDefinition.overlayManager.Contains(channelID);
			}

			// For a view item whose name matches this string table entry, the icon is left
			// unchanged.
			if (viewItem.Name != Localization.StringTable.GetString4())
			{
				if (enabled)
				{
					this.Icon = EvneNor.Properties.Resources.icon.ToBitmap();
				}
				else
				{
					this.Icon = EvneNor.Properties.Resources.icon_gray.ToBitmap();
				}
			}
		}

		public override void Activate()
		{
			try
			{
				// Holding Ctrl while pressing the button asks for mosaic-only display instead of a
				// plain toggle. ModifierKeys is read here, on the UI thread at the click, and the
				// request is posted off it.
				bool showMosaicOnly = (Control.ModifierKeys & Keys.Control) == Keys.Control;
				System.Threading.Tasks.Task.Run(() => this.RequestReload(showMosaicOnly));
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message);
			}
		}

		public override void Close()
		{
			try
			{
				EnvironmentManager.Instance.UnRegisterReceiver(receiverHandle);
				receiverHandle = null;
			}
			catch { }
		}

        private void RequestReload(bool showMosaicOnly)
        {                
            string channelID = this.viewItem.Properties[Localization.StringTable.GetString64()];
            
            // Data pairs the channel ID with the Ctrl flag, and the handler of reloadMessageId
            // reads both.
            Message mess = new Message(EvneNorDefinition.reloadMessageId) { Data = new KeyValuePair<string, bool>(channelID, showMosaicOnly) };
            EnvironmentManager.Instance.PostMessage(mess);
        }
	}
}
