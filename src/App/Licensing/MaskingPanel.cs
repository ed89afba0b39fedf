/*
 * Lets an operator pick a user and then a camera, view and edit that user's redaction settings for
 * the camera, draw polygon masks over a live snapshot, and save it all as XML in VideoOS.Platform
 * configuration items. PopulateUserList fills the user tree and the administrators map. Selecting
 * a user rebuilds the camera tree from the cameras that user may access and loads the user's
 * global settings. Selecting a camera loads its per-user XML, requests one snapshot frame and
 * shows the stored masks. The masks list is kept in preview-box pixels and is scaled to and from
 * the small video size on every load and save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using EvneNor;
using Localization;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;
using VideoOS.Platform.Live;

namespace App.Licensing
{
    public partial class MaskingPanel : UserControl
    {
        /// <summary>
        /// Polygon being drawn after the add-mask menu item. Null when no drawing is in progress.
        /// Left clicks append points, and a click near its first point moves it into masks.
        /// </summary>
        private MaskingPoints newMask;
        /// <summary>
        /// Reference to one entry of masks, or null. Delete, blur, solid and both kinds of drag act
        /// on it, and it is outlined in red when painted.
        /// </summary>
        private MaskingPoints selectedMask;
        /// <summary>
        /// Set on a left MouseDown over a vertex and cleared on MouseUp. MouseMove checks it before
        /// draggingMask.
        /// </summary>
        private bool draggingPoint;
        /// <summary>
        /// Set on a left MouseDown inside a mask but not on a vertex; the whole polygon then
        /// follows the mouse until MouseUp.
        /// </summary>
        private bool draggingMask;
        /// <summary>
        /// Base for the drag delta in MouseMove and the end point of the rubber-band line drawn
        /// from newMask's last point.
        /// </summary>
        private Point lastMousePosition;
        /// <summary>
        /// The constructor fixes the item order: 0 add, 1 blur, 2 solid, 3 delete. MouseDown and
        /// the blur and solid handlers address the items by these indices.
        /// </summary>
        private ContextMenuStrip maskMenu;
        /// <summary>
        /// Shared by both trees. Node image indices 0 to 3 refer to the order in which the
        /// constructor adds the icons.
        /// </summary>
        private ImageList treeImages;
        /// <summary>
        /// Committed masks in preview-box coordinates, not video coordinates. ScaleMasks converts
        /// them when they are read from or written to the configuration.
        /// </summary>
        private List<MaskingPoints> masks = new List<MaskingPoints>();
        /// <summary>
        /// Index into selectedMask.Points of the vertex being dragged, or -1. FindPointIndex sets
        /// it on each left MouseDown.
        /// </summary>
        private int selectedPointIndex = -1;
        /// <summary>
        /// Only the Color of this brush and of fillBrush is read. Paint code builds its own pens
        /// and brushes from these colors and disposes them each time.
        /// </summary>
        private readonly SolidBrush pointBrush = new SolidBrush(Color.FromArgb(255, 60, 159, 230));
        /// <summary>
        /// Alpha 150 of 255 makes blur masks translucent, so the snapshot stays visible beneath
        /// them.
        /// </summary>
        private readonly SolidBrush fillBrush = new SolidBrush(Color.FromArgb(150, 60, 159, 230));
        /// <summary>
        /// Keyed by the name from GetAccountName. The value is true when any of the user's roles
        /// matched in PopulateUserList. LoadUserSettings reads it to lock the switching toggle, so
        /// the map must be filled first.
        /// </summary>
        private Dictionary<string, bool> administrators = new Dictionary<string, bool>();
        /// <summary>
        /// Holds the snapshot source that has not yet delivered a frame, or null. It is swapped
        /// with Interlocked because the frame handler can run off the UI thread, as the
        /// InvokeRequired check in ShowImage shows.
        /// </summary>
        private BitmapLiveSource snapshotSource;

        public MaskingPanel()
        {
            InitializeComponent();
            // Icons are added in the order server, user, folder, camera, which gives them indices
            // 0, 1, 2 and 3. Every ImageIndex set in the tree-building code depends on this order.
            treeImages = new ImageList();
            userTree.ImageList = treeImages;
            cameraTree.ImageList = treeImages;
            treeImages.ImageSize = new Size(16, 16);
            treeImages.Images.Add(VideoOS.Platform.UI.Util.ImageList.Images[VideoOS.Platform.UI.Util.ServerIconIx]);
            treeImages.Images.Add(VideoOS.Platform.UI.Util.ImageList.Images[VideoOS.Platform.UI.Util.UserIx]);
            treeImages.Images.Add(VideoOS.Platform.UI.Util.ImageList.Images[VideoOS.Platform.UI.Util.FolderIconIx]);
            treeImages.Images.Add(VideoOS.Platform.UI.Util.ImageList.Images[VideoOS.Platform.UI.Util.CameraIconIx]);

            // The preview's right-click menu. MouseDown decides which items are visible before
            // showing it, so a single menu serves both empty areas and existing masks.
            maskMenu = new ContextMenuStrip();
            maskMenu.Items.Add(StringTable.GetString65(), null, AddMask_Click);
            // CheckOnClick toggles the tick when the item is clicked. MouseDown overwrites Checked
            // from the selected mask each time it opens the menu, so the tick always follows the
            // mask rather than the last click.
            ToolStripMenuItem blurItem = new ToolStripMenuItem(StringTable.GetString66(), null, BlurMask_Click) { CheckOnClick = true, Checked = true };
            ToolStripMenuItem solidItem = new ToolStripMenuItem(StringTable.GetString67(), null, SolidMask_Click) { CheckOnClick = true };
            maskMenu.Items.Add(blurItem);
            maskMenu.Items.Add(solidItem);
            maskMenu.Items.Add(StringTable.GetString68(), null, DeleteMask_Click);
            previewPictureBox.ContextMenuStrip = maskMenu;
        }

        internal void PopulateUserList()
        {
            // Passing false disables the camera group, since no camera is selected once the trees
            // are rebuilt.
            ResetCameraSettings(false);
            ClearMasks();
            userPanel.Visible = false;
            userTree.Nodes.Clear();
            cameraTree.Nodes.Clear();

            // The tree has a single root for the master site's management server. Its Tag is a
            // plain string rather than a User, so handlers must not cast level 0 nodes to User.
            ManagementServer managementServer = new ManagementServer(EnvironmentManager.Instance.MasterSite);
            TreeNode serverNode = new TreeNode(managementServer.Name);
            serverNode.Tag = managementServer.Name;
            serverNode.ImageIndex = serverNode.SelectedImageIndex = 0;
            // A new map is built on every call, so roles or users removed since the last call drop
            // out.
            administrators = new Dictionary<string, bool>();

            foreach (Role role in managementServer.RoleFolder.Roles)
            {
                foreach (User user in role.UserFolder.Users)
                {
                    // Users without an account name, users of one identity type, and names ending
                    // in one suffix are left out of the tree and the map.
                    if (user.AccountName == null || user.IdentityType == StringTable.GetString69() || user.AccountName.EndsWith(StringTable.GetString70()))
                    {
                        continue;
                    }

                    string accountName = GetAccountName(user);

                    try
                    {
                        // A user in several roles appears once. The first role creates the node
                        // and later roles only update the flag. For example, a user in two roles,
                        // of which only the second matches, gets one node and the flag true.
                        if (!administrators.ContainsKey(accountName))
                        {
                            administrators.Add(accountName, false);
                            TreeNode userNode = new TreeNode(accountName);
                            userNode.Tag = user;
                            userNode.ImageIndex = userNode.SelectedImageIndex = 1;
                            serverNode.Nodes.Add(userNode);
                        }
                        // Runs for every role the user belongs to, not just the first, so the flag
                        // becomes true if any matching role lists the user.
                        if (role.DisplayName == StringTable.GetString73())
                        {
                            administrators[accountName] = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            userTree.Nodes.Add(serverNode);
            // Sort is called before ExpandAll so the expanded tree already shows users in name
            // order.
            userTree.Sort();
            userTree.ExpandAll();
            ArrangeGroups();
        }

        /// <summary>
        /// The name a user is shown under in the user tree and keyed by in the administrators map.
        /// </summary>
        private static string GetAccountName(User user)
        {
            string accountName = user.AccountName;
            // One identity type is shown and keyed as domain, separator and account name. Other
            // types use the bare account name.
            if (user.IdentityType == StringTable.GetString71())
            {
                accountName = user.Domain + StringTable.GetString72() + user.AccountName;
            }
            return accountName;
        }

        private void UserTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Every user selection clears the camera side first, so masks and settings from
                // the previous user's camera cannot be saved under the new user.
                TreeNode userNode = ((TreeView)sender).SelectedNode;
                ResetCameraSettings(false);
                ClearMasks();
                cameraTree.Nodes.Clear();
                // Level 0 is the server root, which has no User tag, so only the user panel is
                // hidden and no cameras are listed.
                if (userNode.Level == 0)
                {
                    userPanel.Visible = false;
                    return;
                }

                userPanel.Visible = true;
                User user = (User)userNode.Tag;
                // Only cameras this user's SID passes the permission check for are added. Folders
                // are pruned when nothing below them qualifies.
                AddCameraNodes(Configuration.Instance.GetItemsByKind(Kind.Camera), cameraTree.Nodes, user.Sid);
                cameraTree.Sort();
                cameraTree.ExpandAll();
                // Loaded after the camera tree so the user panel shows this user's global settings
                // even before a camera is picked.
                LoadUserSettings(user);
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.GetString74() + ex.Message);
            }
        }

        private void CameraTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Passing true enables the camera group. The reset also clears the preview image
            // before the new camera's data is read.
            ResetCameraSettings(true);
            ClearMasks();
            // Every camera-tree node carries an Item tag, whether it is a server, folder or
            // camera.
            Item camera = (Item)((TreeView)sender).SelectedNode.Tag;
            TreeNode userNode = userTree.SelectedNode;
            if (userNode == null)
            {
                return;
            }

            User user = (User)userNode.Tag;
            // Per-user settings are stored under an element named from a fixed prefix plus the
            // user's SID, in both the per-camera and the global configuration.
            string userKey = StringTable.GetString34() + user.Sid;

            // Only a real camera, not a folder item of camera kind, has its own stored settings
            // and a snapshot. Other nodes take the else branch.
            if (camera.FQID.Kind == Kind.Camera && camera.FQID.FolderType == FolderType.No)
            {
                copyToUsersButton.Visible = true;
                // The snapshot arrives asynchronously. Masks loaded below are painted over it once
                // ShowImage makes the preview visible.
                RequestSnapshot();

                // Each camera has its own configuration item, looked up by the camera's ObjectId
                // under the plugin and license item ids. Null means nothing was saved yet, so the
                // defaults from the reset remain.
                Item configuration = Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, camera.FQID.ObjectId);
                if (configuration != null)
                {
                    try
                    {
                        XmlDocument document = new XmlDocument();
                        document.LoadXml(configuration.Properties[StringTable.GetString19()]);
                        XmlNode root = document.SelectSingleNode(StringTable.GetString35());
                        if (root != null)
                        {
                            XmlNode usersNode = root.SelectSingleNode(StringTable.GetString36());
                            if (usersNode != null)
                            {
                                try
                                {
                                    XmlNode userSettings = usersNode.SelectSingleNode(userKey);
                                    if (userSettings != null)
                                    {
                                        try
                                        {
                                            XmlNode enabledNode = userSettings.SelectSingleNode(StringTable.GetString37());
                                            if (enabledNode != null)
                                            {
                                                // Setting Checked raises CheckedChanged, which
                                                // enables or disables the mode buttons and both
                                                // option groups. This read has its own try so a
                                                // malformed value does not stop the remaining reads.
                                                redactionToggle.Checked = bool.Parse(enabledNode.InnerText);
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        // The detection values are read only when their block
                                        // element is present, so older entries without it keep the
                                        // defaults.
                                        if (userSettings.SelectSingleNode(StringTable.GetString38()) != null)
                                        {
                                            XmlNode detectionNode = userSettings.SelectSingleNode(StringTable.GetString39());
                                            if (detectionNode != null)
                                            {
                                                XmlNode optionsModeNode = detectionNode.SelectSingleNode(StringTable.GetString40());
                                                if (optionsModeNode != null)
                                                {
                                                    // The two mode buttons act as a pair, so the
                                                    // transition button is set to the opposite of the
                                                    // stored value.
                                                    optionsModeCheckBox.Checked = bool.Parse(optionsModeNode.InnerText);
                                                    transitionModeCheckBox.Checked = !optionsModeCheckBox.Checked;
                                                }
                                                XmlNode headNode = detectionNode.SelectSingleNode(StringTable.GetString41());
                                                if (headNode != null)
                                                {
                                                    headCheckBox.Checked = bool.Parse(headNode.InnerText);
                                                }
                                                XmlNode bodyNode = detectionNode.SelectSingleNode(StringTable.GetString42());
                                                if (bodyNode != null)
                                                {
                                                    bodyCheckBox.Checked = bool.Parse(bodyNode.InnerText);
                                                }
                                                XmlNode numberPlateNode = detectionNode.SelectSingleNode(StringTable.GetString43());
                                                if (numberPlateNode != null)
                                                {
                                                    numberPlateCheckBox.Checked = bool.Parse(numberPlateNode.InnerText);
                                                }
                                                XmlNode thresholdNode = detectionNode.SelectSingleNode(StringTable.GetString44());
                                                if (thresholdNode != null)
                                                {
                                                    // A stored value outside 900 to 1000 makes the
                                                    // TrackBar throw. The surrounding catch then skips
                                                    // every later read for this user, including the
                                                    // masks.
                                                    thresholdTrackBar.Value = int.Parse(thresholdNode.InnerText);
                                                }
                                                XmlNode blurNode = detectionNode.SelectSingleNode(StringTable.GetString45());
                                                if (blurNode != null)
                                                {
                                                    // Same rule for the 5 to 41 range. A failure here
                                                    // also leaves the masks unloaded.
                                                    blurTrackBar.Value = int.Parse(blurNode.InnerText);
                                                }
                                            }
                                        }

                                        XmlNode masksNode = userSettings.SelectSingleNode(StringTable.GetString46());
                                        if (masksNode != null && !string.IsNullOrEmpty(masksNode.InnerText))
                                        {
                                            // Stored masks are in small video coordinates. Scaling
                                            // with toVideo false converts them to preview pixels,
                                            // replacing the list that ClearMasks emptied.
                                            List<MaskingPoints> storedMasks = MaskingConfig.DeserializeMasks(masksNode.InnerText);
                                            masks = ScaleMasks(storedMasks, false);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // SetMode turns the visible group's Enabled back on. The redaction check that
                // follows must therefore come after it, or a camera with redaction off would show
                // enabled options.
                if (!optionsModeCheckBox.Checked)
                {
                    TransitionMode_Click(this, new EventArgs());
                }
                else
                {
                    transitionModeCheckBox.Checked = false;
                }
                // With redaction off for the camera the option groups are shown but stay disabled.
                if (!redactionToggle.Checked)
                {
                    optionsGroup.Enabled = false;
                    transitionGroup.Enabled = false;
                }
            }
            else
            {
                // Folder and server nodes have no single stored state, so the redaction toggle
                // is shown as indeterminate.
                redactionToggle.CheckState = CheckState.Indeterminate;
                // Options mode is shown for folder and server nodes. Saving from here writes the
                // same settings to every camera beneath the node, without masks.
                optionsModeCheckBox.Checked = true;
                transitionModeCheckBox.Checked = false;
            }
            // Runs after every branch because the visible group may have changed, which moves the
            // save and copy buttons.
            ArrangeGroups();
        }

        /// <summary>
        /// Converts between preview pixels and the small video frame size. With toVideo false it
        /// scales up to the preview, and with true it scales back down. Coordinates are truncated
        /// by the int cast, so a round trip can lose a pixel: with a preview twice the small width,
        /// X 101 becomes 50 on save and 100 on the next load.
        /// </summary>
        private List<MaskingPoints> ScaleMasks(List<MaskingPoints> source, bool toVideo)
        {
            List<MaskingPoints> result = new List<MaskingPoints>();
            int width = previewPictureBox.Width;
            int height = previewPictureBox.Height;
            double scaleX = width / (double)MaskingConfig.SmallWidth;
            double scaleY = height / (double)MaskingConfig.SmallHeight;
            if (toVideo)
            {
                scaleX = (double)MaskingConfig.SmallWidth / width;
                scaleY = (double)MaskingConfig.SmallHeight / height;
            }

            foreach (MaskingPoints mask in source)
            {
                // A zero scale, for example from a zero-sized preview when loading, would collapse
                // every point to the origin. The original mask object is kept instead, unscaled.
                if (scaleY != 0d && scaleX != 0d)
                {
                    List<Point> points = mask.Points.Select(p => new Point((int)(p.X * scaleX), (int)(p.Y * scaleY))).ToList();
                    // New MaskingPoints objects are built, so the source list is never changed.
                    // This matters on save, where masks stays in preview coordinates for further
                    // editing.
                    result.Add(new MaskingPoints(mask.IsBlur, points));
                }
                else
                {
                    result.Add(mask);
                }
            }
            return result;
        }

        private void ResetUserSettings()
        {
            switchingAllowedToggle.Checked = false;
            playbackDaysNumeric.Value = decimal.Zero;
            playbackExportToggle.Checked = false;
            solidColorToggle.Checked = false;
            // LoadUserSettings may lock the toggle for role-flagged users. Re-enabling it here
            // keeps the lock from carrying over to the next user.
            switchingAllowedToggle.Enabled = true;
        }

        private void LoadUserSettings(User user)
        {
            ResetUserSettings();
            // Global per-user settings live in one shared item whose object id is the plugin id
            // itself, not in a per-camera item.
            Item configuration = Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, EvneNorDefinition.pluginId);
            if (configuration != null)
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(configuration.Properties[StringTable.GetString19()]);
                    XmlNode root = document.SelectSingleNode(StringTable.GetString35());
                    if (root != null)
                    {
                        try
                        {
                            XmlNode usersNode = root.SelectSingleNode(StringTable.GetString36());
                            if (usersNode != null)
                            {
                                string userKey = StringTable.GetString34() + user.Sid;
                                XmlNode userSettings = usersNode.SelectSingleNode(userKey);
                                if (userSettings != null)
                                {
                                    XmlNode settingsNode = userSettings.SelectSingleNode(StringTable.GetString47());
                                    if (settingsNode != null)
                                    {
                                        XmlNode switchingAllowedNode = settingsNode.SelectSingleNode(StringTable.GetString49());
                                        if (switchingAllowedNode != null)
                                        {
                                            switchingAllowedToggle.Checked = bool.Parse(switchingAllowedNode.InnerText);
                                        }
                                        // Playback days is parsed in its own try, so a bad or
                                        // out-of-range value (the control accepts 0 to 1000)
                                        // leaves it at 0 and the later toggles still load.
                                        XmlNode playbackDaysNode = settingsNode.SelectSingleNode(StringTable.GetString48());
                                        try
                                        {
                                            if (playbackDaysNode != null)
                                            {
                                                playbackDaysNumeric.Value = int.Parse(playbackDaysNode.InnerText);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        XmlNode solidColorNode = settingsNode.SelectSingleNode(StringTable.GetString50());
                                        if (solidColorNode != null)
                                        {
                                            solidColorToggle.Checked = bool.Parse(solidColorNode.InnerText);
                                        }
                                        XmlNode playbackExportNode = settingsNode.SelectSingleNode(StringTable.GetString51());
                                        if (playbackExportNode != null)
                                        {
                                            playbackExportToggle.Checked = bool.Parse(playbackExportNode.InnerText);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            // Users in the role matched at PopulateUserList have switching forced on and
            // locked, overriding whatever was loaded. The map is keyed by the name shown there.
            string accountName = GetAccountName(user);
            // A user missing from the map, for example after the tree was rebuilt without them,
            // simply keeps the loaded value.
            if (administrators.ContainsKey(accountName) && administrators[accountName])
            {
                switchingAllowedToggle.Checked = true;
                switchingAllowedToggle.Enabled = false;
            }
        }

        /// <summary>
        /// Top-level items are always added, even when no permitted camera lies beneath them. Only
        /// deeper levels are pruned, by AddCameraChildren.
        /// </summary>
        private void AddCameraNodes(List<Item> items, TreeNodeCollection nodes, string sid)
        {
            foreach (Item item in items)
            {
                TreeNode node = new TreeNode(item.Name);
                node.Tag = item;
                if (item.FQID.Kind == Kind.Server)
                {
                    node.ImageIndex = node.SelectedImageIndex = 0;
                }
                else if (item.FQID.Kind == Kind.Folder)
                {
                    node.ImageIndex = node.SelectedImageIndex = 2;
                }
                AddCameraChildren(item.GetChildren(), node, sid);
                nodes.Add(node);
            }
        }

        /// <summary>
        /// Returns true when this subtree gained at least one camera node, and the caller keeps a
        /// folder only in that case. For example, a folder whose two cameras both fail the
        /// permission check is dropped, along with any parents left empty.
        /// </summary>
        private bool AddCameraChildren(List<Item> items, TreeNode parent, string sid)
        {
            bool added = false;
            foreach (Item item in items)
            {
                if (item.FQID.Kind == Kind.Camera && item.FQID.FolderType == FolderType.No)
                {
                    try
                    {
                        // The camera is added only if this call returns for the user's SID without
                        // throwing. Any exception skips the camera silently.
                        VideoOS.Platform.Util.SecurityAccess.CheckPermission(item, StringTable.GetString75(), sid);
                        TreeNode cameraNode = new TreeNode(item.Name);
                        cameraNode.Tag = item;
                        cameraNode.ImageIndex = cameraNode.SelectedImageIndex = 3;
                        parent.Nodes.Add(cameraNode);
                        added = true;
                    }
                    catch (Exception)
                    {
                    }
                    // Camera items are leaves here. Their children are not searched.
                    continue;
                }

                TreeNode childNode = new TreeNode(item.Name);
                childNode.Tag = item;
                // Children are built before the icon is chosen and before the node is attached,
                // because the result decides whether the node is kept at all.
                bool childAdded = AddCameraChildren(item.GetChildren(), childNode, sid);
                if (item.FQID.Kind == Kind.Server)
                {
                    childNode.ImageIndex = childNode.SelectedImageIndex = 0;
                }
                else if (item.FQID.Kind == Kind.Folder || item.FQID.FolderType == FolderType.SystemDefined)
                {
                    childNode.ImageIndex = childNode.SelectedImageIndex = 2;
                }
                if (childAdded)
                {
                    parent.Nodes.Add(childNode);
                    added = true;
                }
            }
            return added;
        }

        /// <summary>
        /// Restores camera-panel defaults: redaction off, options mode on, and all options checked
        /// but disabled until redaction is turned on. The preview image is also cleared. CheckState
        /// is set before Checked so the toggle leaves the indeterminate state.
        /// </summary>
        private void ResetCameraSettings(bool enabled)
        {
            cameraSettingsGroup.Enabled = enabled;
            redactionToggle.CheckState = CheckState.Unchecked;
            redactionToggle.Checked = false;
            SetOptionDefaults(true);
            optionsGroup.Enabled = false;
            transitionGroup.Enabled = false;
            optionsModeCheckBox.Enabled = false;
            transitionModeCheckBox.Enabled = false;
            transitionModeCheckBox.CheckState = CheckState.Unchecked;
            optionsModeCheckBox.CheckState = CheckState.Checked;
            transitionGroup.Visible = false;
            copyToUsersButton.Visible = false;
            previewPictureBox.Image = null;
        }

        /// <summary>
        /// Only ever called with true in this control. Besides checking all three detection boxes,
        /// it also turns the options group and options button visible and enabled, and callers
        /// disable them afterwards when needed.
        /// </summary>
        private void SetOptionDefaults(bool value)
        {
            optionsGroup.Enabled = value;
            optionsGroup.Visible = value;
            optionsModeCheckBox.Enabled = value;
            optionsModeCheckBox.Checked = value;
            bodyCheckBox.Checked = value;
            headCheckBox.Checked = value;
            numberPlateCheckBox.Checked = value;
        }

        private void SaveCameraButton_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode cameraNode = cameraTree.SelectedNode;
                TreeNode userNode = userTree.SelectedNode;
                if (cameraNode == null)
                {
                    return;
                }
                if (userNode == null)
                {
                    return;
                }

                User user = (User)userNode.Tag;
                // A node with children is a server or folder, so the settings go to every camera
                // below it. A childless node is saved directly only when it is a real camera. A
                // childless folder saves nothing.
                if (cameraNode.Nodes.Count > 0)
                {
                    SaveCameraNodes(cameraNode.Nodes, user);
                }
                else
                {
                    Item camera = (Item)cameraNode.Tag;
                    if (camera.FQID.Kind == Kind.Camera && camera.FQID.FolderType == FolderType.No)
                    {
                        // Masks are written only for a single selected camera, because the drawn
                        // masks belong to that camera's snapshot.
                        SaveCameraSettings(user, camera, true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.GetString76() + ex.Message);
            }
        }

        /// <summary>
        /// Recurses to the leaves and saves each real camera without masks, so each camera keeps
        /// whatever masks element it already had stored.
        /// </summary>
        private void SaveCameraNodes(TreeNodeCollection nodes, User user)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Nodes.Count > 0)
                {
                    SaveCameraNodes(node.Nodes, user);
                }
                else
                {
                    Item camera = (Item)node.Tag;
                    if (camera.FQID.Kind == Kind.Camera && camera.FQID.FolderType == FolderType.No)
                    {
                        SaveCameraSettings(user, camera, false);
                    }
                }
            }
        }

        /// <summary>
        /// Reads, changes and writes back one camera's XML. Existing elements are reused where
        /// possible, and AppendChild on a node already in the tree moves it to the end instead of
        /// copying it, so repeated saves do not duplicate elements.
        /// </summary>
        private void SaveCameraSettings(User user, Item camera, bool includeMasks)
        {
            try
            {
                Item configuration = Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, camera.FQID.ObjectId);
                XmlDocument document = new XmlDocument();
                if (configuration == null)
                {
                    // A new item is bound to the camera's FQID and receives the XML property at
                    // the end.
                    configuration = new Item(camera.FQID, StringTable.GetString19());
                }
                else
                {
                    try
                    {
                        if (configuration.Properties.ContainsKey(StringTable.GetString19()))
                        {
                            // Unreadable XML is ignored, leaving an empty document that the root
                            // check below replaces with a fresh one. This discards the old content
                            // for all users of this camera.
                            document.LoadXml(configuration.Properties[StringTable.GetString19()]);
                        }
                    }
                    catch
                    {
                    }
                }

                XmlNode root = document.SelectSingleNode(StringTable.GetString35());
                if (root == null)
                {
                    try
                    {
                        document = new XmlDocument();
                        root = document.CreateElement(StringTable.GetString77());
                        document.AppendChild(root);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                string userKey = StringTable.GetString34() + user.Sid;
                XmlNode usersNode = root.SelectSingleNode(StringTable.GetString36());
                if (usersNode == null)
                {
                    usersNode = document.CreateElement(StringTable.GetString36());
                }

                XmlNode userSettings = null;
                try
                {
                    // SelectSingleNode treats the key as an XPath expression. If the SID does not
                    // form a valid one it throws, and the catch leads to a new element being
                    // created instead.
                    userSettings = usersNode.SelectSingleNode(userKey);
                }
                catch
                {
                }
                if (userSettings == null)
                {
                    userSettings = document.CreateElement(userKey);
                }

                XmlNode enabledNode = userSettings.SelectSingleNode(StringTable.GetString37());
                if (enabledNode == null)
                {
                    enabledNode = document.CreateElement(StringTable.GetString37());
                }
                // Written as bool.ToString text, "True" or "False", which is what bool.Parse reads
                // back when loading.
                enabledNode.InnerText = redactionToggle.Checked.ToString();
                userSettings.AppendChild(enabledNode);

                // The detection-settings block is always rebuilt from the current controls, so the
                // old one is removed first to keep a single copy.
                XmlNode oldDetectionNode = userSettings.SelectSingleNode(StringTable.GetString38());
                if (oldDetectionNode != null)
                {
                    userSettings.RemoveChild(oldDetectionNode);
                }
                XmlElement detectionElement = CreateDetectionSettingsElement(ref document);
                userSettings.AppendChild(detectionElement);

                if (includeMasks)
                {
                    // The default text is stored when there are no masks or when serialization
                    // fails. The load path skips masks for an empty text.
                    string maskText = StringTable.GetString4();
                    try
                    {
                        if (masks.Count > 0)
                        {
                            // Masks are scaled down to the small video size before serializing,
                            // matching the snapshot size set in RequestSnapshot.
                            maskText = MaskingConfig.SerializeMasks(ScaleMasks(masks, true));
                        }
                    }
                    catch
                    {
                    }
                    XmlNode masksNode = userSettings.SelectSingleNode(StringTable.GetString46());
                    if (masksNode == null)
                    {
                        masksNode = document.CreateElement(StringTable.GetString46());
                    }
                    masksNode.InnerText = maskText;
                    userSettings.AppendChild(masksNode);
                }

                usersNode.AppendChild(userSettings);
                // For an element already in the document this only moves it to the end of the
                // root, so the users element stays single.
                document.DocumentElement.AppendChild(usersNode);

                StringBuilder builder = new StringBuilder();
                using (XmlTextWriter writer = new XmlTextWriter(new StringWriter(builder)))
                {
                    document.WriteTo(writer);
                }
                // The whole document is serialized back into the one string property the load
                // paths read from.
                configuration.Properties[StringTable.GetString19()] = builder.ToString();
                Configuration.Instance.SaveItemConfiguration(EvneNorDefinition.pluginId, configuration);
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.GetString78() + ex.Message);
            }
        }

        /// <summary>
        /// Writes the current camera controls into a new element. Trackbar values are stored as raw
        /// integers, within 900–1000 for the threshold and 5–41 for the blur, as set by the
        /// designer ranges. The element is not attached to the document here.
        /// </summary>
        private XmlElement CreateDetectionSettingsElement(ref XmlDocument document)
        {
            XmlElement detectionElement = document.CreateElement(StringTable.GetString38());
            // The outer element wraps an inner settings element that holds the six values, in a
            // fixed order.
            XmlElement settingsElement = document.CreateElement(StringTable.GetString79());

            XmlElement optionsModeElement = document.CreateElement(StringTable.GetString40());
            optionsModeElement.InnerText = optionsModeCheckBox.Checked.ToString();
            settingsElement.AppendChild(optionsModeElement);

            XmlElement headElement = document.CreateElement(StringTable.GetString41());
            headElement.InnerText = headCheckBox.Checked.ToString();
            settingsElement.AppendChild(headElement);

            XmlElement bodyElement = document.CreateElement(StringTable.GetString42());
            bodyElement.InnerText = bodyCheckBox.Checked.ToString();
            settingsElement.AppendChild(bodyElement);

            XmlElement numberPlateElement = document.CreateElement(StringTable.GetString43());
            numberPlateElement.InnerText = numberPlateCheckBox.Checked.ToString();
            settingsElement.AppendChild(numberPlateElement);

            XmlElement thresholdElement = document.CreateElement(StringTable.GetString44());
            thresholdElement.InnerText = thresholdTrackBar.Value.ToString();
            settingsElement.AppendChild(thresholdElement);

            XmlElement blurElement = document.CreateElement(StringTable.GetString45());
            blurElement.InnerText = blurTrackBar.Value.ToString();
            settingsElement.AppendChild(blurElement);

            detectionElement.AppendChild(settingsElement);
            return detectionElement;
        }

        /// <summary>
        /// Also fires when code sets Checked, as in ResetCameraSettings and the camera load. Both
        /// groups are enabled together, and visibility, which SetMode controls, decides which one
        /// the user actually sees.
        /// </summary>
        private void RedactionToggle_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = redactionToggle.Checked;
            optionsModeCheckBox.Enabled = enabled;
            transitionModeCheckBox.Enabled = enabled;
            optionsGroup.Enabled = enabled;
            transitionGroup.Enabled = enabled;
        }

        /// <summary>
        /// Saves the current camera's controls and masks for every user in the tree who passes the
        /// permission check on this camera. The button is shown only after a real camera was
        /// selected, so the tag is a camera Item.
        /// </summary>
        private void CopyToUsersButton_Click(object sender, EventArgs e)
        {
            TreeNode cameraNode = cameraTree.SelectedNode;
            if (cameraNode == null)
            {
                return;
            }

            Item camera = (Item)cameraNode.Tag;
            foreach (TreeNode serverNode in userTree.Nodes)
            {
                foreach (TreeNode userNode in serverNode.Nodes)
                {
                    // The tree holds only the server root and user nodes below it. The type test
                    // keeps the string-tagged root out.
                    if (userNode.Tag is User)
                    {
                        try
                        {
                            User user = (User)userNode.Tag;
                            // A user without the permission makes this throw, and the catch skips
                            // that user without a message.
                            VideoOS.Platform.Util.SecurityAccess.CheckPermission(camera, StringTable.GetString75(), user.Sid);
                            // Each call rereads the camera's configuration before changing it, so
                            // each user's element is added to the XML as it stands at that moment.
                            SaveCameraSettings(user, camera, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same read, change and write pattern as SaveCameraSettings, but on the shared global
        /// item, and the user's settings element is replaced whole.
        /// </summary>
        private void SaveUserButton_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode userNode = userTree.SelectedNode;
                if (userNode == null)
                {
                    return;
                }

                User user = (User)userNode.Tag;
                Item configuration = Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, EvneNorDefinition.licenseItemId, EvneNorDefinition.pluginId);
                XmlDocument document = new XmlDocument();
                if (configuration == null)
                {
                    // With no existing item, one is created from the user's server id and the
                    // plugin and license ids, matching the lookup key used when loading.
                    configuration = new Item(new FQID(user.ServerId, EvneNorDefinition.pluginId, EvneNorDefinition.pluginId, FolderType.No, EvneNorDefinition.licenseItemId), StringTable.GetString19());
                }
                else
                {
                    try
                    {
                        if (configuration.Properties.ContainsKey(StringTable.GetString19()))
                        {
                            document.LoadXml(configuration.Properties[StringTable.GetString19()]);
                        }
                    }
                    catch
                    {
                    }
                }

                XmlNode root = document.SelectSingleNode(StringTable.GetString35());
                if (root == null)
                {
                    try
                    {
                        document = new XmlDocument();
                        root = document.CreateElement(StringTable.GetString77());
                        document.AppendChild(root);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }

                string userKey = StringTable.GetString34() + user.Sid;
                XmlNode usersNode = root.SelectSingleNode(StringTable.GetString36());
                if (usersNode == null)
                {
                    usersNode = document.CreateElement(StringTable.GetString36());
                }

                XmlNode userSettings = null;
                try
                {
                    userSettings = usersNode.SelectSingleNode(userKey);
                }
                catch
                {
                }
                if (userSettings == null)
                {
                    userSettings = document.CreateElement(userKey);
                }

                // The old block is removed first so the rebuilt one is the only copy.
                // LoadUserSettings reads the first match it finds.
                XmlNode oldSettings = userSettings.SelectSingleNode(StringTable.GetString47());
                if (oldSettings != null)
                {
                    userSettings.RemoveChild(oldSettings);
                }

                XmlElement settingsElement = document.CreateElement(StringTable.GetString47());
                XmlElement playbackDaysElement = document.CreateElement(StringTable.GetString48());
                // The decimal is written as text. LoadUserSettings reads it with int.Parse, and
                // any failure there leaves the value at 0.
                playbackDaysElement.InnerText = playbackDaysNumeric.Value.ToString();
                settingsElement.AppendChild(playbackDaysElement);
                XmlElement switchingAllowedElement = document.CreateElement(StringTable.GetString49());
                switchingAllowedElement.InnerText = switchingAllowedToggle.Checked.ToString();
                settingsElement.AppendChild(switchingAllowedElement);
                XmlElement solidColorElement = document.CreateElement(StringTable.GetString50());
                solidColorElement.InnerText = solidColorToggle.Checked.ToString();
                settingsElement.AppendChild(solidColorElement);
                XmlElement playbackExportElement = document.CreateElement(StringTable.GetString51());
                playbackExportElement.InnerText = playbackExportToggle.Checked.ToString();
                settingsElement.AppendChild(playbackExportElement);

                userSettings.AppendChild(settingsElement);
                usersNode.AppendChild(userSettings);
                root.AppendChild(usersNode);

                StringBuilder builder = new StringBuilder();
                using (XmlTextWriter writer = new XmlTextWriter(new StringWriter(builder)))
                {
                    document.WriteTo(writer);
                }
                configuration.Properties[StringTable.GetString19()] = builder.ToString();
                Configuration.Instance.SaveItemConfiguration(EvneNorDefinition.pluginId, configuration);
            }
            catch (Exception ex)
            {
                MessageBox.Show(StringTable.GetString80() + ex.Message);
            }
        }

        private void RequestSnapshot()
        {
            TreeNode cameraNode = cameraTree.SelectedNode;
            if (cameraNode == null)
            {
                return;
            }

            Item camera = (Item)cameraNode.Tag;
            if (camera != null)
            {
                // The previous camera's source, if it has not delivered yet, is stopped first, so
                // its late frame is not shown as this camera's snapshot.
                CloseSnapshotSource();
                // BGR24 frames at the small size are requested, so the snapshot shares the
                // coordinate space that stored masks use. One frame per second is enough, as the
                // handler closes the source after the first frame.
                BitmapLiveSource liveSource = new BitmapLiveSource(camera, BitmapFormat.BGR24);
                // Stored before Init so CloseSnapshotSource and Dispose can stop it if no frame
                // ever arrives.
                snapshotSource = liveSource;
                liveSource.FPS = 1;
                liveSource.Width = MaskingConfig.SmallWidth;
                liveSource.Height = MaskingConfig.SmallHeight;
                liveSource.LiveContentEvent += LiveSource_LiveContentEvent;
                liveSource.Init();
                liveSource.LiveModeStart = true;
            }
        }

        /// <summary>
        /// Stops the snapshot source that has not delivered its frame, as an offline camera never
        /// does.
        /// </summary>
        private void CloseSnapshotSource()
        {
            // The atomic swap hands the reference to exactly one caller and leaves the field null,
            // so the frame handler's CompareExchange then finds nothing to clear.
            BitmapLiveSource liveSource = Interlocked.Exchange(ref snapshotSource, null);
            if (liveSource != null)
            {
                liveSource.LiveContentEvent -= LiveSource_LiveContentEvent;
                liveSource.LiveModeStart = false;
                liveSource.Close();
            }
        }

        /// <summary>
        /// Takes the first frame, shows a copy of it and shuts the source down, so each camera
        /// selection yields one still image.
        /// </summary>
        private void LiveSource_LiveContentEvent(object sender, EventArgs e)
        {
            try
            {
                LiveContentEventArgs args = e as LiveContentEventArgs;
                if (args == null || args.LiveContent == null)
                {
                    return;
                }

                LiveSourceBitmapContent content = args.LiveContent as LiveSourceBitmapContent;
                if (content != null)
                {
                    // Only plane 0 is read, since BGR24 is a single packed plane. Its byte order
                    // matches the memory layout of Format24bppRgb.
                    int width = content.GetPlaneWidth(0);
                    int height = content.GetPlaneHeight(0);
                    int stride = content.GetPlaneStride(0);
                    IntPtr pixels = content.GetPlanePointer(0);
                    // This Bitmap only wraps the frame's buffer without copying. The copy made
                    // next owns its own pixels, which is why the content can be disposed straight
                    // after.
                    Bitmap frame = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format24bppRgb, pixels);
                    ShowImage(new Bitmap(frame));
                    content.Dispose();
                    frame.Dispose();

                    BitmapLiveSource liveSource = (BitmapLiveSource)sender;
                    // The field is cleared only if it still points at this source. A newer source
                    // started by a later camera selection is left in place.
                    Interlocked.CompareExchange(ref snapshotSource, null, liveSource);
                    liveSource.LiveContentEvent -= LiveSource_LiveContentEvent;
                    liveSource.LiveModeStart = false;
                    liveSource.Close();
                }
                args.LiveContent.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void ShowImage(Image image)
        {
            try
            {
                if (previewPictureBox.InvokeRequired)
                {
                    // Frames arrive off the UI thread. BeginInvoke queues the same call on the UI
                    // thread, where the else branch runs.
                    previewPictureBox.BeginInvoke(new Action(() => ShowImage(image)));
                }
                else
                {
                    // ClearMasks hides the preview on every selection change. It becomes visible
                    // again only once a frame is shown.
                    previewPictureBox.Visible = true;
                    previewPictureBox.Image = image;
                }
            }
            catch (Exception)
            {
            }
        }

        private void AddMask_Click(object sender, EventArgs e)
        {
            // An empty polygon starts drawing mode. Later left clicks add vertices, and the
            // selection is cleared so no existing mask stays highlighted.
            newMask = new MaskingPoints();
            ClearSelection();
            previewPictureBox.Invalidate();
        }

        private void DeleteMask_Click(object sender, EventArgs e)
        {
            if (selectedMask != null)
            {
                // Removed by reference, so only the exact selected object goes even if another
                // mask has the same points.
                masks.Remove(selectedMask);
                selectedMask = null;
                previewPictureBox.Invalidate();
            }
        }

        private void BlurMask_Click(object sender, EventArgs e)
        {
            if (selectedMask != null)
            {
                selectedMask.IsBlur = true;
                // Select only highlights the item. CheckOnClick has already toggled its tick.
                maskMenu.Items[1].Select();
                previewPictureBox.Invalidate();
            }
        }

        private void SolidMask_Click(object sender, EventArgs e)
        {
            if (selectedMask != null)
            {
                selectedMask.IsBlur = false;
                maskMenu.Items[2].Select();
                previewPictureBox.Invalidate();
            }
        }

        /// <summary>
        /// Runs after MouseDown and MouseUp for the same left click. It first selects the first
        /// mask in list order that contains the point, then feeds the point to a polygon being
        /// drawn.
        /// </summary>
        private void Preview_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            bool found = false;
            foreach (MaskingPoints mask in masks)
            {
                if (IsInside(mask, e.Location))
                {
                    ClearSelection();
                    selectedMask = mask;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                ClearSelection();
            }

            if (newMask != null)
            {
                // Closing needs at least three points plus a click near the first one. The closing
                // click is not added, so a triangle ends with exactly three points.
                if (newMask.Points.Count > 2 && IsNearFirstPoint(e.Location))
                {
                    masks.Add(newMask);
                    newMask = null;
                }
                else
                {
                    newMask.Points.Add(e.Location);
                }
            }
            previewPictureBox.Invalidate();
        }

        /// <summary>
        /// A right press picks the mask under the cursor and shapes the menu around it. A left
        /// press decides between a vertex drag and a whole-mask drag.
        /// </summary>
        private void Preview_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                selectedMask = null;
                foreach (MaskingPoints mask in masks)
                {
                    if (IsInside(mask, e.Location))
                    {
                        selectedMask = mask;
                        break;
                    }
                }

                // Add is offered only over empty space. Blur, solid and delete appear only over a
                // mask.
                maskMenu.Items[0].Visible = selectedMask == null;
                maskMenu.Items[1].Visible = selectedMask != null;
                maskMenu.Items[2].Visible = selectedMask != null;
                maskMenu.Items[3].Visible = selectedMask != null;
                if (selectedMask != null)
                {
                    ((ToolStripMenuItem)maskMenu.Items[1]).Checked = selectedMask.IsBlur;
                    ((ToolStripMenuItem)maskMenu.Items[2]).Checked = !selectedMask.IsBlur;
                }
                maskMenu.Show(previewPictureBox, e.Location);
                return;
            }

            foreach (MaskingPoints mask in masks)
            {
                // Recomputed for each mask in turn, so the value left over is from the mask that
                // returned, or from the last mask when none matched.
                selectedPointIndex = FindPointIndex(mask, e.Location);
                if (IsInside(mask, e.Location))
                {
                    ClearSelection();
                    selectedMask = mask;
                    // A vertex inside the polygon takes priority over moving the whole mask.
                    if (selectedPointIndex != -1)
                    {
                        draggingPoint = true;
                    }
                    else
                    {
                        draggingMask = true;
                        lastMousePosition = e.Location;
                    }
                    previewPictureBox.Invalidate();
                    return;
                }
                // Vertex dots extend past the polygon edge, so a press just outside the shape can
                // still grab a vertex.
                if (selectedPointIndex != -1)
                {
                    ClearSelection();
                    selectedMask = mask;
                    draggingPoint = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Point drag wins over mask drag. A drawing in progress only needs repainting to move the
        /// rubber-band line.
        /// </summary>
        private void Preview_MouseMove(object sender, MouseEventArgs e)
        {
            bool redraw = false;
            if (draggingPoint && selectedPointIndex != -1 && selectedMask != null)
            {
                selectedMask.Points[selectedPointIndex] = e.Location;
                redraw = true;
            }
            else if (draggingMask && selectedMask != null)
            {
                // The delta is taken from the last handled position, not the press point, so each
                // move shifts by the step since the previous one. For example, from (10,10) to
                // (13,8) every vertex moves by (3,-2).
                int deltaX = e.X - lastMousePosition.X;
                int deltaY = e.Y - lastMousePosition.Y;
                for (int i = 0; i < selectedMask.Points.Count; i++)
                {
                    selectedMask.Points[i] = new Point(selectedMask.Points[i].X + deltaX, selectedMask.Points[i].Y + deltaY);
                }
                redraw = true;
            }
            else if (newMask != null && newMask.Points.Count > 0)
            {
                redraw = true;
            }

            if (redraw)
            {
                // Updated only when something is repainted, which covers both drag deltas and the
                // rubber-band end point.
                lastMousePosition = e.Location;
                previewPictureBox.Invalidate();
            }
        }

        private void Preview_Paint(object sender, PaintEventArgs e)
        {
            foreach (MaskingPoints mask in masks)
            {
                // Compared by reference because selectedMask always points at an entry of the same
                // list.
                bool isSelected = selectedMask != null && ReferenceEquals(mask, selectedMask);
                DrawMask(mask, e, false, isSelected);
            }
            if (newMask != null)
            {
                // Drawn after the committed masks so the shape being drawn appears on top.
                DrawMask(newMask, e, true, false);
            }
        }

        private void DrawMask(MaskingPoints mask, PaintEventArgs e, bool isDrawing, bool isSelected)
        {
            // DrawLines needs at least two points, so a single-point polygon shows only its dot.
            if (mask.Points.Count > 1)
            {
                if (!isDrawing)
                {
                    // Blur masks use the translucent blue fill. Other masks get a near-invisible
                    // white fill of alpha 5, so only their outline stands out.
                    using (Brush fill = new SolidBrush(mask.IsBlur ? fillBrush.Color : Color.FromArgb(5, 255, 255, 255)))
                    {
                        e.Graphics.FillPolygon(fill, mask.Points.ToArray());
                    }
                }
                using (Pen outline = new Pen(isSelected ? Color.Red : pointBrush.Color, 2f))
                {
                    e.Graphics.DrawLines(outline, mask.Points.ToArray());
                    if (!isDrawing)
                    {
                        // Finished masks get a closing edge from the last point back to the first.
                        // A polygon still being drawn stays open.
                        e.Graphics.DrawLine(outline, mask.Points[mask.Points.Count - 1], mask.Points[0]);
                    }
                }
            }

            using (Brush pointFill = new SolidBrush(pointBrush.Color))
            {
                if (mask.Points.Count > 0)
                {
                    foreach (Point point in mask.Points)
                    {
                        // Each vertex is a 14-pixel circle centred on the point, matching the
                        // 7-pixel hit radius in FindPointIndex.
                        e.Graphics.FillEllipse(pointFill, point.X - 7, point.Y - 7, 14, 14);
                    }
                    if (newMask != null && newMask.Points.Count > 0)
                    {
                        using (Pen rubberBand = new Pen(fillBrush.Color, 2f))
                        {
                            // The line from newMask's last vertex to the cursor shows where the
                            // next click will place an edge.
                            e.Graphics.DrawLine(rubberBand, newMask.Points.Last(), lastMousePosition);
                        }
                    }
                }
            }
        }

        private void ClearSelection()
        {
            selectedMask = null;
        }

        private bool IsInside(MaskingPoints mask, Point point)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                // Hit testing uses the same polygon that is painted, with the GraphicsPath default
                // alternate fill mode.
                path.AddPolygon(mask.Points.ToArray());
                return path.IsVisible(point);
            }
        }

        private bool IsNearFirstPoint(Point point)
        {
            // Tests a square, not a circle: each axis must differ by less than 10. A first point
            // at (100,100) is hit by (109,91) but not by (110,100).
            if (newMask != null && newMask.Points.Count > 0 && Math.Abs(newMask.Points[0].X - point.X) < 10)
            {
                return Math.Abs(newMask.Points[0].Y - point.Y) < 10;
            }
            return false;
        }

        private void Preview_MouseUp(object sender, MouseEventArgs e)
        {
            draggingPoint = false;
            draggingMask = false;
        }

        /// <summary>
        /// Returns the first vertex within 7 pixels, in point order. From (50,50), a press at
        /// (54,55) is 6.4 away and hits, while (55,55) is 7.07 away and misses.
        /// </summary>
        private int FindPointIndex(MaskingPoints mask, Point point)
        {
            for (int i = 0; i < mask.Points.Count; i++)
            {
                double distance = Math.Sqrt(Math.Pow(mask.Points[i].X - point.X, 2d) + Math.Pow(mask.Points[i].Y - point.Y, 2d));
                if (distance <= 7d)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Resets every piece of drawing and drag state together, so no stale selection or index
        /// refers into the emptied list.
        /// </summary>
        private void ClearMasks()
        {
            masks.Clear();
            newMask = null;
            selectedMask = null;
            selectedPointIndex = -1;
            draggingPoint = false;
            draggingMask = false;
            previewPictureBox.Visible = false;
        }

        private void OptionsMode_Click(object sender, EventArgs e)
        {
            SetMode(true);
        }

        private void TransitionMode_Click(object sender, EventArgs e)
        {
            SetMode(false);
        }

        /// <summary>
        /// Both mode buttons behave like a radio pair, and exactly one group is shown and enabled
        /// at a time.
        /// </summary>
        private void SetMode(bool optionsMode)
        {
            optionsModeCheckBox.Checked = optionsMode;
            transitionModeCheckBox.Checked = !optionsMode;
            optionsGroup.Visible = optionsMode;
            optionsGroup.Enabled = optionsMode;
            transitionGroup.Enabled = !optionsMode;
            transitionGroup.Visible = !optionsMode;
            ArrangeGroups();
        }

        /// <summary>
        /// Both groups share one slot 10 pixels below the mode buttons, and the buttons go 10
        /// pixels below whichever group is visible. With the designer's unscaled values, the mode
        /// button bottom is 87+103=190, so the groups start at 200 and the transition group's
        /// bottom at 423 puts the buttons at 433.
        /// </summary>
        private void ArrangeGroups()
        {
            optionsGroup.Top = optionsModeCheckBox.Bottom + 10;
            transitionGroup.Top = optionsModeCheckBox.Bottom + 10;
            if (transitionGroup.Visible)
            {
                copyToUsersButton.Top = transitionGroup.Bottom + 10;
                saveCameraButton.Top = transitionGroup.Bottom + 10;
                return;
            }
            copyToUsersButton.Top = optionsGroup.Bottom + 10;
            saveCameraButton.Top = optionsGroup.Bottom + 10;
        }

        private void MaskingPanel_Load(object sender, EventArgs e)
        {
        }
    }
}
