using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using App.Licensing;
using Localization;
using VideoOS.Platform;

namespace EvneNor.Tests
{
    /// <summary>
    /// The masking settings page as the Management Client shows it: the item manager's control on a
    /// window, filled when its node is selected, with the licence state set to 1 for the fill.
    /// </summary>
    internal sealed class MaskingPage : IDisposable
    {
        internal static readonly string Guard = "SITE" + StringTable.GetString72() + "guard";

        private readonly Form window = new Form();

        internal MaskingPage()
        {
            LicenseItemManager manager = new LicenseItemManager(EvneNorDefinition.configItemId);
            Panel = (MaskingPanel)manager.GenerateDetailUserControl();
            window.Controls.Add(Panel);
            window.Show();
            EvneNorDefinition.licenseState = 1;
            manager.FillUserControl(null);
            EvneNorDefinition.licenseState = 0;
        }

        internal MaskingPanel Panel { get; }
        internal TreeView Users => Field<TreeView>("userTree");
        internal TreeView Cameras => Field<TreeView>("cameraTree");
        internal int PreviewWidth => Field<PictureBox>("previewPictureBox").Width;
        internal int PreviewHeight => Field<PictureBox>("previewPictureBox").Height;

        internal T Field<T>(string name) => TestHost.Get<T>(Panel, name);

        internal void Check(string name, bool value) => Field<CheckBox>(name).Checked = value;

        internal void SelectUser(string name)
        {
            Users.SelectedNode = Users.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == name);
        }

        internal void SelectCamera(params string[] path)
        {
            TreeNodeCollection nodes = Cameras.Nodes;
            TreeNode selected = null;
            foreach (string name in path)
            {
                selected = nodes.Cast<TreeNode>().Single(node => node.Text == name);
                nodes = selected.Nodes;
            }
            Cameras.SelectedNode = selected;
        }

        internal void Click(string handler) => TestHost.Call(Panel, handler, Panel, EventArgs.Empty);

        internal void Mouse(string handler, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            TestHost.Call(Panel, handler, Panel, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>Starts a mask and clicks its points; a last click near the first point closes it.</summary>
        internal void DrawMask(params int[] coordinates)
        {
            Click("AddMask_Click");
            for (int i = 0; i < coordinates.Length; i += 2)
            {
                Mouse("Preview_MouseClick", coordinates[i], coordinates[i + 1]);
            }
        }

        /// <summary>
        /// Saves the selected camera with redaction on, heads off, thresholds 950 and 15 and one
        /// drawn three-point mask.
        /// </summary>
        internal void SaveCameraSettings()
        {
            Check("redactionToggle", true);
            Check("headCheckBox", false);
            Field<TrackBar>("thresholdTrackBar").Value = 950;
            Field<TrackBar>("blurTrackBar").Value = 15;
            DrawMask(40, 40, 200, 40, 200, 160, 42, 43);
            Click("SaveCameraButton_Click");
        }

        /// <summary>What is stored for the user on this object, or null.</summary>
        internal static XmlNode Stored(Guid objectId, string sid)
        {
            Item item = Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, objectId);
            if (item == null)
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(item.Properties[StringTable.GetString19()]);
            return document.SelectSingleNode(StringTable.GetString35() + "/" + StringTable.GetString36() + "/" + StringTable.GetString34() + sid);
        }

        public void Dispose() => window.Dispose();
    }
}
