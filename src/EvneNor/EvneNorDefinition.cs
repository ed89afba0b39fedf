/*
 * A video-management plugin definition that gates live privacy redaction overlays behind a license
 * check and per-user, per-camera settings read from the plugin's XML configuration. Init branches
 * on the environment: the Smart Client registers message receivers, the toolbar plugin, a
 * once-per-second day-change timer and a viewer-creation hook, while the Administration
 * environment builds two configuration nodes. Static fields such as licenseState, currentRights,
 * cameraSettings and overlayManager are shared by every handler. Viewer open and close events keep
 * a per-camera list of open viewers, and overlays are added or removed through the
 * RedactionManager as that list and incoming messages change. Close undoes the Init registrations.
 */
using App.Licensing;
using Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;
using VideoOS.Platform.ConfigurationItems;
using VideoOS.Platform.Login;
using VideoOS.Platform.Messaging;

namespace EvneNor
{
  /// <summary>
  /// Platform entry point; the platform calls Init once after construction and Close on shutdown,
  /// and reads the overridden properties at the end to describe the plugin.
  /// </summary>
  public class EvneNorDefinition : PluginDefinition
  {
    private static Image s_pluginIcon;

    private static Image s_treeNodeImage;

    /// <summary>
    /// Returned through ItemNodes; Init fills it according to the environment and Close clears it.
    /// </summary>
    private List<ItemNode> _itemNodes = new List<ItemNode>();

    private List<ViewItemToolbarPlugin> _viewItemToolbarPlugins = new List<ViewItemToolbarPlugin>();

    private List<string> _pluginDefinedMessageIds = new List<string>();

    /// <summary>
    /// Tokens returned by RegisterReceiver, kept so Close can unregister each one.
    /// </summary>
    private List<object> _registeredReceivers = new List<object>();

    /// <summary>
    /// In the Administration environment Init replaces this with the serial key from the native
    /// licensing library before passing it to the detail item manager.
    /// </summary>
    private string _licenseKey = StringTable.GetString4();

    /// <summary>
    /// Message ids and keys are set once in the static constructor and used as filters when
    /// receivers are registered.
    /// </summary>
    internal static string licenseChangedMessageId;

    internal static string reloadMessageId;

    internal static string updateMessageId;

    internal static string settingsKey;

    internal static string refreshMessageId;

    /// <summary>
    /// License result written by the license check: 0 means not licensed, 1 licensed, and 2
    /// licensed for fewer devices than counted; every check resets it to 0 first.
    /// </summary>
    internal static int licenseState;

    /// <summary>
    /// Permissions of the logged-in user; GetGeneralSettings replaces this in the Smart Client, and
    /// it is passed to the overlay manager for each overlay it adds.
    /// </summary>
    internal static UserPermissions currentRights;

    internal static string configPropertyKey;

    internal static Guid pluginId;

    internal static Guid licenseItemId;

    internal static Guid configItemId;

    internal static Guid playbackItemId;

    internal static Guid sharedItemId;

    internal static Guid serverItemId;

    /// <summary>
    /// Created only in the Smart Client, so handlers test it for null before using it.
    /// </summary>
    internal static RedactionManager overlayManager;

    /// <summary>
    /// Holds settings received by ReceiveMessageSettingsUpdate, keyed by camera id string, and
    /// forwarded to the overlay manager.
    /// </summary>
    internal static Dictionary<string, RedactionSettings> cameraSettingsCache;

    /// <summary>
    /// Settings last applied to each camera by UpdateAIDetectionsForCamera; a viewer opening for a
    /// camera listed here reuses its entry instead of rereading configuration.
    /// </summary>
    internal static Dictionary<string, RedactionSettings> cameraSettings;

    /// <summary>
    /// Ticks every second in the Smart Client only; the handler acts only when the calendar day has
    /// changed.
    /// </summary>
    private System.Timers.Timer licenseTimer;

    /// <summary>
    /// Day of month from the last tick; comparing only the day still catches a change of month, for
    /// example from the 31st to the 1st.
    /// </summary>
    private static int LastDay;

    private string _installDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

    /// <summary>
    /// Maps a camera object id string to its open image viewers; an empty list is left in place
    /// when the last viewer closes.
    /// </summary>
    internal static Dictionary<string, ObservableCollection<ImageViewerAddOn>> ImageViewerAddOns { get; private set; }

    internal static Image TreeNodeImage => s_pluginIcon;

    /// <summary>
    /// Runs before any instance exists, so every id and key above is set before Init reads them.
    /// </summary>
    static EvneNorDefinition()
    {
      licenseChangedMessageId = StringTable.GetString14();
      reloadMessageId = StringTable.GetString15();
      updateMessageId = StringTable.GetString16();
      settingsKey = StringTable.GetString17();
      refreshMessageId = StringTable.GetString18();
      licenseState = 0;
      currentRights = new UserPermissions(false, 0, true, false, false);
      configPropertyKey = StringTable.GetString19();
      pluginId = new Guid(StringTable.GetString20());
      licenseItemId = new Guid(StringTable.GetString21());
      configItemId = new Guid(StringTable.GetString22());
      playbackItemId = new Guid(StringTable.GetString23());
      sharedItemId = new Guid(StringTable.GetString24());
      serverItemId = new Guid(StringTable.GetString25());
      s_pluginIcon = global::EvneNor.Properties.Resources.icon.ToBitmap();
      s_treeNodeImage = global::EvneNor.Properties.Resources.icon.ToBitmap();
      ImageViewerAddOns = new Dictionary<string, ObservableCollection<ImageViewerAddOn>>();
      // Sets the process current directory to the folder that holds this assembly.
      Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      LastDay = DateTime.Now.Day;
    }

    public override void Init()
    {
      // Repeats the current-directory change per instance, before the native licensing calls below
      // run.
      Directory.SetCurrentDirectory(_installDirectory);
      // Both client environments pass the management server's id and name, lower-cased, to the
      // native library as machine id and serial number before any key is verified.
      if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient || EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Administration)
      {
        ManagementServer managementServer = new ManagementServer(EnvironmentManager.Instance.MasterSite);
        LicenseNative.SetMachineUuid(managementServer.Id.ToString().ToLower());
        LicenseNative.SetSerialNumber(((IConfigurationChildItem)managementServer).Name.ToLower());
      }
      // The Smart Client builds the overlay pipeline; its license check never creates a trial key
      // because forceServerUpdate is false.
      if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
      {
        ItemNodes.Add(new ItemNode(licenseItemId, Guid.Empty, StringTable.GetString19(), s_pluginIcon, StringTable.GetString26(), s_pluginIcon, Category.Text, true, ItemsAllowed.Many, null, null));
        EnvironmentManager.Instance.LicenseManager.ReloadActivatedLicense();
        overlayManager = new RedactionManager();
        cameraSettings = new Dictionary<string, RedactionSettings>();
        cameraSettingsCache = new Dictionary<string, RedactionSettings>();
        // Needs the login settings and the configuration, so it runs here in Init rather than in
        // the static constructor.
        currentRights = GetGeneralSettings();
        ViewItemToolbarPlugins.Add(new RedactionToolbarPlugin());
        // Update messages replace a camera's overlay settings, and reload messages switch a
        // camera's overlay on or off.
        _registeredReceivers.Add(EnvironmentManager.Instance.RegisterReceiver(ReceiveMessageSettingsUpdate, new MessageIdFilter(updateMessageId)));
        _registeredReceivers.Add(EnvironmentManager.Instance.RegisterReceiver(ReceiveMessageLiveClientDetections, new MessageIdFilter(reloadMessageId)));
        licenseTimer = new System.Timers.Timer(1000.0);
        licenseTimer.Elapsed += OperationOnEachDay;
        licenseTimer.Start();
        // Performs the first license check right away instead of waiting for a day change; the
        // parameterless overload supplies the stored key.
        OperationOnEachDay(OperationOnEachDay(), forceServerUpdate: false, updateMilestonePlugin: false);
        // Each new image viewer is routed to NewImageViewerControlEventHandler, which tracks it
        // per camera.
        ClientControl.Instance.NewImageViewerControlEvent += NewImageViewerControlEventHandler;
      }
      else if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Administration)
      {
        // The serial key and the device count are both handed to LicenseDetailItemManager below.
        _licenseKey = LicenseNative.GetSerialKey();
        int num = CloakTotalDevices();
        // forceServerUpdate true lets the check create a trial key when no key is stored and then
        // save it to the store.
        OperationOnEachDay(OperationOnEachDay(), forceServerUpdate: true, updateMilestonePlugin: false);
        _registeredReceivers.Add(EnvironmentManager.Instance.RegisterReceiver(ReceiveMessageEventDistrubution, new MessageIdFilter(refreshMessageId)));
        ItemNodes.Add(new ItemNode(configItemId, Guid.Empty, StringTable.GetString27(), s_pluginIcon, StringTable.GetString28(), s_pluginIcon, Category.Text, true, ItemsAllowed.One, new LicenseItemManager(configItemId), null));
        ItemNodes.Add(new ItemNode(playbackItemId, Guid.Empty, StringTable.GetString27(), s_pluginIcon, StringTable.GetString29(), s_pluginIcon, Category.Text, true, ItemsAllowed.One, new LicenseDetailItemManager(playbackItemId, _licenseKey, num), null));
      }
    }

    /// <summary>
    /// Returns the license key from LicenseStore; callers pass it straight to the three-argument
    /// overload.
    /// </summary>
    private string OperationOnEachDay()
    {
      return LicenseStore.GetLicenseKey();
    }

    /// <summary>
    /// Works out licenseState from a key and a device count. The count comes from the server
    /// license overview, or in the Smart Client from LicenseStore when the overview gives -1; a
    /// count of zero or less shows a message and stops with the state at 0.
    /// </summary>
    private void OperationOnEachDay(string licenseKey, bool forceServerUpdate, bool updateMilestonePlugin)
    {
      licenseState = 0;
      int num = CloakTotalDevices();
      if (num == -1 && EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
      {
        num = LicenseStore.GetTotalMilestoneDevices();
      }
      if (num <= 0)
      {
        MessageBox.Show(StringTable.GetString30());
        return;
      }
      bool flag = false;
      // A trial key is made only for a null key in the forced mode; an empty key is neither
      // replaced nor verified.
      if (licenseKey == null && forceServerUpdate)
      {
        licenseKey = LicenseNative.GetTrialKey(num);
        flag = true;
      }
      // Defaults that reach UpdateLicense when verification does not run: no licensed count and
      // the date 1 January 1990.
      int num2 = 0;
      int year = 1990;
      int month = 1;
      int day = 1;
      int itemCount = 0;
      // VerifyLicense fills the expiry date, an item count and the licensed device count; the
      // state becomes 1 only when it returns true.
      if (!string.IsNullOrEmpty(licenseKey) && licenseKey != StringTable.GetString31())
      {
        LicenseNative.SetOfflineLicenseKey(licenseKey);
        licenseState = (LicenseNative.VerifyLicense(ref itemCount, ref year, ref month, ref day, ref num2) ? 1 : 0);
      }
      // The store is written for a trial key that verified, or whenever the caller asks with
      // updateMilestonePlugin.
      if ((licenseState == 1 && flag) || updateMilestonePlugin)
      {
        LicenseStore.UpdateLicense(new DateTime(year, month, day), num2, false, licenseKey, num);
      }
      // A licensed count below the counted devices overrides state 1 with 2; for example 10
      // licensed and 25 counted gives 2, while 0 licensed leaves the state unchanged.
      if (num2 > 0 && num > 0 && num2 < num)
      {
        licenseState = 2;
      }
      else if (num2 == 1 && !flag && EnvironmentManager.Instance.EnvironmentType == EnvironmentType.Service)
      {
        // Only in the Service environment, with a licensed count of 1 and a key that is not a
        // trial, the store's item count is updated when the stored total differs from the one
        // counted here.
        int totalMilestoneDevices = LicenseStore.GetTotalMilestoneDevices();
        if (totalMilestoneDevices > 0 && num > 0 && num != totalMilestoneDevices)
        {
          LicenseStore.UpdateItemCount(num);
        }
      }
    }

    /// <summary>
    /// Reads the device count from the first license-information entry on the management server;
    /// returns -1 when there is no entry, nothing matches or any call throws.
    /// </summary>
    private int CloakTotalDevices()
    {
      int result = -1;
      try
      {
        ICollection<LicenseOverviewAllChildItem> licenseOverviewAllChildItems = new ManagementServer(EnvironmentManager.Instance.MasterSite).LicenseInformationFolder.LicenseInformations.FirstOrDefault()?.LicenseOverviewAllFolder?.LicenseOverviewAllChildItems;
        if (licenseOverviewAllChildItems != null)
        {
          foreach (LicenseOverviewAllChildItem item in licenseOverviewAllChildItems)
          {
            // Only items of one license type are looked at; the first such item decides the result
            // even when its text is empty or fails the pattern.
            if (!(item.LicenseType == StringTable.GetString32()))
            {
              continue;
            }
            string text = item.Activated;
            if (string.IsNullOrEmpty(text))
            {
              break;
            }
            Match match = Regex.Match(text, StringTable.GetString33());
            if (!match.Success || string.IsNullOrEmpty(match.Value))
            {
              break;
            }
            // An overflowing number throws inside the try, so the result stays -1.
            result = int.Parse(match.Value);
            break;
          }
        }
      }
      catch (Exception)
      {
      }
      return result;
    }

    /// <summary>
    /// Timer callback; the timer raises it on a pool thread, and it does its work only on the first
    /// tick of a new day.
    /// </summary>
    private void OperationOnEachDay(object sender, EventArgs e)
    {
      if (LastDay != DateTime.Now.Day)
      {
        LastDay = DateTime.Now.Day;
        EnvironmentManager.Instance.LicenseManager.ReloadActivatedLicense();
        OperationOnEachDay(OperationOnEachDay(), forceServerUpdate: false, updateMilestonePlugin: false);
        // When the day's check does not give state 1, every overlay is removed at once; overlays
        // already shown under state 1 remain.
        if (licenseState != 1 && overlayManager != null)
        {
          overlayManager.RemoveAllItems();
        }
      }
    }

    /// <summary>
    /// Registers each new viewer by camera. Only the first viewer of a camera, while licensed,
    /// starts an overlay, using cached settings or the configuration; later viewers join the list
    /// and rely on the overlay already running.
    /// </summary>
    private void NewImageViewerControlEventHandler(ImageViewerAddOn imageViewerAddOn)
    {
      try
      {
        if (imageViewerAddOn != null)
        {
          imageViewerAddOn.CloseEvent += ImageViewerAddOn_CloseEvent;
          imageViewerAddOn.UserControlSizeOrLocationChangedEvent += ImageViewerAddOn_UserControlSizeOrLocationChanged;
          // Viewers without a camera keep their event handlers but are not tracked.
          if (imageViewerAddOn.CameraFQID != null)
          {
            Guid objectId = imageViewerAddOn.CameraFQID.ObjectId;
            string item = objectId.ToString();
            if (!ImageViewerAddOns.ContainsKey(item))
            {
              ImageViewerAddOns[item] = new ObservableCollection<ImageViewerAddOn>();
            }
            // Count is read before the viewer is added below, so a zero count means this is the
            // camera's first open viewer.
            if (licenseState == 1 && ImageViewerAddOns[item].Count == 0)
            {
              bool flag = false;
              RedactionSettings settings = new RedactionSettings(980.0, false, true, new DetectionFlags(true, true, true));
              if (cameraSettings.ContainsKey(item))
              {
                settings = cameraSettings[item];
                flag = true;
              }
              // Cached settings are used whatever their Status; otherwise the overlay starts only
              // when the configuration says it is enabled for this user.
              if (flag || UpdateDetectionDetailsInController(objectId, ref settings))
              {
                UpdateAIDetectionsForCamera(item, settings, imageViewerAddOn.PaintSizeWpf.Width, imageViewerAddOn.PaintSizeWpf.Height, isinit: false);
                // Independent playback is switched off on the viewer that receives the overlay.
                imageViewerAddOn.IndependentPlaybackEnabled = false;
              }
            }
            ImageViewerAddOns[item].Add(imageViewerAddOn);
          }
        }
      }
      catch (Exception)
      {
      }
    }

    private void ImageViewerAddon_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
    }

    private void ViewItemTitleBar_Changed(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Encodes the WPF bitmap as a BMP into a memory stream and builds a GDI+ Bitmap from that
    /// stream.
    /// </summary>
    private static Bitmap BitmapSourceToBitmap(BitmapSource bitmapsource)
    {
      BitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
      using (MemoryStream stream = new MemoryStream())
      {
        bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapsource));
        bitmapEncoder.Save(stream);
        return new Bitmap(stream);
      }
    }

    private void ImageDisplayedHandler(object sender, ImageDisplayedEventArgs e)
    {
    }

    /// <summary>
    /// Ignores events where the image has no size yet; otherwise it passes the paint size of the
    /// viewer to the overlay manager.
    /// </summary>
    private void ImageViewerAddOn_UserControlSizeOrLocationChanged(object sender, EventArgs e)
    {
      if (sender is ImageViewerAddOn imageViewerAddOn && imageViewerAddOn.ImageSizeWpf.Width > 0.0 && imageViewerAddOn.ImageSizeWpf.Height > 0.0 && overlayManager != null)
      {
        overlayManager.UpdateCoordinates(imageViewerAddOn.CameraFQID.ObjectId.ToString(), imageViewerAddOn.PaintSizeWpf.Width, imageViewerAddOn.PaintSizeWpf.Height);
      }
    }

    /// <summary>
    /// Detaches both handlers and drops the viewer from its camera's list; the overlay is removed
    /// only when no viewer of that camera remains open.
    /// </summary>
    private void ImageViewerAddOn_CloseEvent(object sender, EventArgs e)
    {
      try
      {
        ImageViewerAddOn imageViewerAddOn = (ImageViewerAddOn)sender;
        imageViewerAddOn.CloseEvent -= ImageViewerAddOn_CloseEvent;
        imageViewerAddOn.UserControlSizeOrLocationChangedEvent -= ImageViewerAddOn_UserControlSizeOrLocationChanged;
        if (imageViewerAddOn.CameraFQID != null && ImageViewerAddOns.ContainsKey(imageViewerAddOn.CameraFQID.ObjectId.ToString()))
        {
          ImageViewerAddOns[imageViewerAddOn.CameraFQID.ObjectId.ToString()].Remove(imageViewerAddOn);
          if (ImageViewerAddOns[imageViewerAddOn.CameraFQID.ObjectId.ToString()].Count == 0)
          {
            overlayManager.RemoveItem(imageViewerAddOn.CameraFQID.ObjectId.ToString());
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Payload pairs a camera id string with a flag that becomes the isinit argument. When the
    /// overlay manager already holds the camera the message switches its overlay off; otherwise it
    /// tries to switch it on.
    /// </summary>
    private object ReceiveMessageLiveClientDetections(Message message, FQID destination, FQID source)
    {
      object data = message.Data;
      if (data is KeyValuePair<string, bool> keyValuePair)
      {
        Item item = Configuration.Instance.GetItem(new Guid(keyValuePair.Key), Kind.Camera);
        if (item != null && overlayManager != null)
        {
          if (overlayManager.Contains(keyValuePair.Key))
          {
            string key = item.FQID.ObjectId.ToString();
            RedactionSettings settings = new RedactionSettings(980.0, false, true, new DetectionFlags(true, true, true));
            if (cameraSettings.ContainsKey(key))
            {
              settings = cameraSettings[key];
            }
            // Status false is stored in cameraSettings, so a viewer opened later for this camera
            // reuses these settings and starts no overlay.
            settings.Status = false;
            UpdateAIDetectionsForCamera(key, settings);
          }
          else
          {
            // Switching on runs on a background task because the license check and the
            // configuration refresh can block.
            Task.Run(delegate
            {
              // When the cached state is not 1, OperationOnLicenseCheck rechecks and shows a
              // message box for failures.
              if (licenseState == 1 || OperationOnLicenseCheck())
              {
                RedactionSettings settings = new RedactionSettings(980.0, false, true, new DetectionFlags(true, true, true));
                // Admin users get the overlay even when their own configuration does not enable
                // it.
                if (UpdateDetectionDetailsInController(item.FQID.ObjectId, ref settings) || currentRights.IsAdminUser)
                {
                  double video_Window_Width = 0.0;
                  double video_Window_Height = 0.0;
                  settings.Status = true;
                  try
                  {
                    // The most recently opened viewer supplies the size; with no viewer both stay
                    // 0 and no coordinate update is sent.
                    if (ImageViewerAddOns.ContainsKey(keyValuePair.Key))
                    {
                      System.Windows.Size paintSizeWpf = ImageViewerAddOns[keyValuePair.Key].Last().PaintSizeWpf;
                      video_Window_Width = paintSizeWpf.Width;
                      video_Window_Height = paintSizeWpf.Height;
                    }
                  }
                  catch (Exception)
                  {
                  }
                  // The settings are recorded on the UI dispatcher, where viewers open and read
                  // cameraSettings, not on this task.
                  Application.Current.Dispatcher.Invoke(delegate
                  {
                    UpdateAIDetectionsForCamera(keyValuePair.Key, settings, video_Window_Width, video_Window_Height, keyValuePair.Value);
                  });
                }
                else
                {
                  MessageBox.Show(StringTable.GetString169(), StringTable.GetString170(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
              }
            });
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Keeps an entry in cameraSettingsCache per camera, replaced on every message, and passes it
    /// to the overlay manager on the UI dispatcher.
    /// </summary>
    private object ReceiveMessageSettingsUpdate(Message message, FQID destination, FQID source)
    {
      object data = message.Data;
      KeyValuePair<string, RedactionSettings> keyValuePair;
      if (data is KeyValuePair<string, RedactionSettings>)
      {
        keyValuePair = (KeyValuePair<string, RedactionSettings>)data;
        Application.Current.Dispatcher.Invoke(delegate
        {
          string key = keyValuePair.Key;
          if (!string.IsNullOrEmpty(key) && cameraSettingsCache.ContainsKey(key))
          {
            cameraSettingsCache[key] = new RedactionSettings(keyValuePair.Value);
          }
          else
          {
            cameraSettingsCache.Add(key, new RedactionSettings(keyValuePair.Value));
          }
          overlayManager.UpdateSettings(key, cameraSettingsCache[key]);
        });
      }
      return null;
    }

    /// <summary>
    /// Administration receiver; the string payload is passed as the license key, and
    /// updateMilestonePlugin true makes the check write the store even when the key does not
    /// verify.
    /// </summary>
    private object ReceiveMessageEventDistrubution(Message message, FQID destination, FQID source)
    {
      object data = message.Data;
      if (data is string cameraFqid)
      {
        Application.Current.Dispatcher.Invoke(delegate
        {
          OperationOnEachDay(cameraFqid, forceServerUpdate: false, updateMilestonePlugin: true);
        });
      }
      return null;
    }

    /// <summary>
    /// Reads this user's redaction settings for one device from the plugin's XML configuration into
    /// aiDetails and returns whether redaction is enabled. Any failure before the enabled flag is
    /// read returns false.
    /// </summary>
    private bool UpdateDetectionDetailsInController(Guid deviceId, ref RedactionSettings aiDetails)
    {
      // The user's SID is appended to a fixed XPath prefix, so each user has a separate node.
      string sid = LoginSettings.GetLoginSettings(EnvironmentManager.Instance.MasterSite.ServerId).UserInformation.Sid;
      bool isEnabled = false;
      try
      {
        string userKey = StringTable.GetString34() + sid;
        // Refreshes the plugin configuration before each read, so values saved since the last read
        // are used.
        Configuration.Instance.RefreshConfiguration(pluginId);
        if (Configuration.Instance.GetItemConfiguration(pluginId, pluginId, deviceId) is Item item)
        {
          XmlDocument xmlDocument = new XmlDocument();
          xmlDocument.LoadXml(item.Properties[StringTable.GetString19()]);
          // Every node on the path must exist; if any is missing, aiDetails is left as passed in
          // and false is returned.
          if (xmlDocument.SelectSingleNode(StringTable.GetString35()) is XmlNode xmlNode && xmlNode.SelectSingleNode(StringTable.GetString36()) is XmlNode xmlNode2 && xmlNode2.SelectSingleNode(userKey) is XmlNode xmlNode3 && xmlNode3.SelectSingleNode(StringTable.GetString37()) is XmlNode xmlNode4)
          {
            isEnabled = bool.Parse(xmlNode4.InnerText);
            aiDetails.Status = isEnabled;
            // Optional fields override defaults one at a time; a parse failure stops the rest of
            // them, but the values set before it and Status remain.
            try
            {
              if (xmlNode3.SelectSingleNode(StringTable.GetString38()) != null && xmlNode3.SelectSingleNode(StringTable.GetString39()) is XmlNode xmlNode5)
              {
                if (xmlNode5.SelectSingleNode(StringTable.GetString40()) is XmlNode xmlNode6)
                {
                  aiDetails.IsAIEnable = bool.Parse(xmlNode6.InnerText);
                }
                if (xmlNode5.SelectSingleNode(StringTable.GetString41()) is XmlNode xmlNode7)
                {
                  aiDetails.Detections.IsHead = bool.Parse(xmlNode7.InnerText);
                }
                if (xmlNode5.SelectSingleNode(StringTable.GetString42()) is XmlNode xmlNode8)
                {
                  aiDetails.Detections.IsBody = bool.Parse(xmlNode8.InnerText);
                }
                if (xmlNode5.SelectSingleNode(StringTable.GetString43()) is XmlNode xmlNode9)
                {
                  aiDetails.Detections.IsNumberPlate = bool.Parse(xmlNode9.InnerText);
                }
                if (xmlNode5.SelectSingleNode(StringTable.GetString44()) is XmlNode xmlNode10)
                {
                  aiDetails.Threshold = int.Parse(xmlNode10.InnerText);
                }
                if (xmlNode5.SelectSingleNode(StringTable.GetString45()) is XmlNode xmlNode11)
                {
                  aiDetails.DegreeOfBlur = int.Parse(xmlNode11.InnerText);
                }
              }
              if (xmlNode3.SelectSingleNode(StringTable.GetString46()) is XmlNode xmlNode12)
              {
                aiDetails.MaskListRegions = MaskingConfig.DeserializeMasks(xmlNode12.InnerText);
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
      // Matches the Status written into aiDetails whenever the enabled node was parsed.
      return isEnabled;
    }

    /// <summary>
    /// Builds permissions from the general item, whose object id equals the plugin id. Missing or
    /// unparseable fields keep the false and zero defaults, and membership in the administrator
    /// role then forces the switching right and the admin flag.
    /// </summary>
    private UserPermissions GetGeneralSettings()
    {
      UserPermissions licenseDetails = new UserPermissions(false, 0, false, false, false);
      LoginSettings loginSettings = LoginSettings.GetLoginSettings(EnvironmentManager.Instance.MasterSite.ServerId);
      string sid = loginSettings.UserInformation.Sid;
      Configuration.Instance.RefreshConfiguration(pluginId);
      if (Configuration.Instance.GetItemConfiguration(pluginId, pluginId, pluginId) is Item item)
      {
        try
        {
          XmlDocument xmlDocument = new XmlDocument();
          xmlDocument.LoadXml(item.Properties[StringTable.GetString19()]);
          if (xmlDocument.SelectSingleNode(StringTable.GetString35()) is XmlNode xmlNode)
          {
            try
            {
              if (xmlNode.SelectSingleNode(StringTable.GetString36()) is XmlNode xmlNode2)
              {
                string xpath = StringTable.GetString34() + sid;
                if (xmlNode2.SelectSingleNode(xpath) is XmlNode xmlNode3 && xmlNode3.SelectSingleNode(StringTable.GetString47()) is XmlNode xmlNode4)
                {
                  XmlNode xmlNode5 = xmlNode4.SelectSingleNode(StringTable.GetString48());
                  // A bad playback-days value is skipped on its own, so the flags below are still
                  // read.
                  try
                  {
                    if (xmlNode5 != null)
                    {
                      licenseDetails.NumberOfPlaybackDays = int.Parse(xmlNode5.InnerText);
                    }
                  }
                  catch
                  {
                  }
                  if (xmlNode4.SelectSingleNode(StringTable.GetString49()) is XmlNode xmlNode6)
                  {
                    licenseDetails.IsSwitchingRedactionAllowed = bool.Parse(xmlNode6.InnerText);
                  }
                  if (xmlNode4.SelectSingleNode(StringTable.GetString50()) is XmlNode xmlNode7)
                  {
                    licenseDetails.IsSolidColor = bool.Parse(xmlNode7.InnerText);
                  }
                  if (xmlNode4.SelectSingleNode(StringTable.GetString51()) is XmlNode xmlNode8)
                  {
                    licenseDetails.IsPlaybackExportAllowed = bool.Parse(xmlNode8.InnerText);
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
      string text = string.Empty;
      try
      {
        // Takes the id of the first role whose type is Administrator; if roles cannot be read, the
        // admin step is skipped.
        Role[] array = new RoleFolder().Roles.ToArray();
        foreach (Role role in array)
        {
          if (role.RoleType == VideoOS.Platform.Util.Security.RoleType.Administrator.ToString())
          {
            text = role.Id;
            break;
          }
        }
      }
      catch
      {
      }
      if (!string.IsNullOrEmpty(text))
      {
        string[] groupMemberShip = loginSettings.GroupMemberShip;
        foreach (string left in groupMemberShip)
        {
          // Group ids are compared without regard to case by upper-casing both sides.
          if (left.ToUpper() == text.ToUpper())
          {
            licenseDetails.IsSwitchingRedactionAllowed = true;
            licenseDetails.IsAdminUser = true;
            break;
          }
        }
      }
      return licenseDetails;
    }

    /// <summary>
    /// Stores the settings and removes the camera's overlay; used for switching off.
    /// </summary>
    private void UpdateAIDetectionsForCamera(string cameraId, RedactionSettings aiDetails)
    {
      cameraSettings[cameraId] = aiDetails;
      overlayManager.RemoveItem(cameraId);
    }

    /// <summary>
    /// Stores the settings and, only when Status is true and the camera item exists, adds the
    /// overlay on a background task; a false Status only records the settings.
    /// </summary>
    private void UpdateAIDetectionsForCamera(string cameraId, RedactionSettings aiDetails, double video_Window_Width, double video_Window_Height, bool isinit)
    {
      try
      {
        cameraSettings[cameraId] = aiDetails;
        Item cameraItem = Configuration.Instance.GetItem(new Guid(cameraId), Kind.Camera);
        if (cameraItem != null && aiDetails.Status)
        {
          Task.Run(delegate
          {
            overlayManager.AddItem(cameraItem, aiDetails, cameraItem.FQID.ObjectId.ToString(), currentRights, isinit);
            // Coordinates are sent only for a known window size; a zero size leaves the overlay
            // manager's own sizing in place until the viewer reports a size change.
            if (video_Window_Width > 0.0 && video_Window_Height > 0.0)
            {
              overlayManager.UpdateCoordinates(cameraId, video_Window_Width, video_Window_Height);
            }
          });
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Reloads the activated license and reruns the check; returns true only for state 1 and
    /// otherwise shows one of two error messages, one for state 2 and one for any other state.
    /// </summary>
    private bool OperationOnLicenseCheck()
    {
      bool result = false;
      EnvironmentManager.Instance.LicenseManager.ReloadActivatedLicense();
      OperationOnEachDay(OperationOnEachDay(), forceServerUpdate: false, updateMilestonePlugin: false);
      if (licenseState == 1)
      {
        result = true;
      }
      else if (licenseState == 2)
      {
        MessageBox.Show(StringTable.GetString52(), StringTable.GetString53(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        MessageBox.Show(StringTable.GetString54(), StringTable.GetString53(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      return result;
    }

    /// <summary>
    /// Undoes Init in order; the first exception ends the sequence silently, so later steps are
    /// skipped.
    /// </summary>
    public override void Close()
    {
      try
      {
        ClientControl.Instance.NewImageViewerControlEvent -= NewImageViewerControlEventHandler;
        if (overlayManager != null)
        {
          overlayManager.Shutdown();
        }
        _itemNodes.Clear();
        _viewItemToolbarPlugins.Clear();
        foreach (object registeredReceiver in _registeredReceivers)
        {
          EnvironmentManager.Instance.UnRegisterReceiver(registeredReceiver);
        }
        _registeredReceivers.Clear();
        if (licenseTimer != null)
        {
          licenseTimer.Elapsed -= OperationOnEachDay;
          licenseTimer.Stop();
        }
        LicenseStore.Close();
      }
      catch
      {
      }
    }

    public override List<string> PluginDefinedMessageIds => _pluginDefinedMessageIds;

    public override Guid Id => pluginId;

    public override Guid SharedNodeId => Guid.Empty;

    public override string Name => StringTable.GetString27();

    public override string Manufacturer => StringTable.GetString55();

    public override string VersionString => Assembly.GetExecutingAssembly().GetName().Version.ToString();

    public override Image Icon => s_treeNodeImage;

    public override List<ViewItemToolbarPlugin> ViewItemToolbarPlugins => _viewItemToolbarPlugins;

    public override List<ItemNode> ItemNodes => _itemNodes;

    /// <summary>
    /// The license request shown to the platform comes from LicenseStore on every read.
    /// </summary>
    public override Collection<VideoOS.Platform.License.LicenseInformation> PluginLicenseRequest => LicenseStore.GetLicenseInformations();
  }
}
