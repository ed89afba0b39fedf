/*
 * Shows the plugin's stored license key in an editable text box, sends the edited key to the
 * platform for validation and reports the result in a coloured status label. It can also export a
 * JSON signature file. When the control loads, the designer-wired Load handler fills the text box
 * from LicenseStore and refreshes the label. The validate button posts the trimmed text as message
 * data and then re-reads the shared EvneNorDefinition.licenseState. The description and device
 * count given to the constructor are used only in the exported file.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvneNor;
using Localization;
using Newtonsoft.Json;
using VideoOS.Platform;
using VideoOS.Platform.ConfigurationItems;

namespace App.Licensing
{
  public partial class LicenseDetailControl : UserControl
  {
    /// <summary>
    /// Supplied by LicenseDetailItemManager when it creates the control and written, with the
    /// current license key, into the signature file.
    /// </summary>
    private string _description;
    private int _totalDevices;
    public LicenseDetailControl(string description, int totalDevices)
    {
      _description = description;
      _totalDevices = totalDevices;
      InitializeComponent();
      
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Maps the shared licenseState to the label text and colour. Authorized is green, and None,
    /// Expired and any other value are red. For None the message also depends on whether the text
    /// box is empty, so an empty box and an entered key give different texts.
    /// </summary>
    private void UpdateLicenseStatus() {
            if (EvneNorDefinition.licenseState == (int)AuthorizationValidStatus.None)
            {
                if (String.IsNullOrEmpty(txtInformation.Text))
                {
                    lblLicenseStatus.Text = StringTable.GetString4();
                }
                else
                {
                    lblLicenseStatus.Text = StringTable.GetString149();
                }
                lblLicenseStatus.ForeColor = Color.Red;
            }
            else if (EvneNorDefinition.licenseState == (int)AuthorizationValidStatus.Authorized)
            {
                lblLicenseStatus.Text = StringTable.GetString150();
                lblLicenseStatus.ForeColor = Color.Green;
            }
            else if (EvneNorDefinition.licenseState == (int)AuthorizationValidStatus.Expired)
            {
                lblLicenseStatus.Text = StringTable.GetString151();
                lblLicenseStatus.ForeColor = Color.Red;
            }
            else
            {
                lblLicenseStatus.Text = StringTable.GetString152();
                lblLicenseStatus.ForeColor = Color.Red;
            }
        }            

        private void btnValidateLicense_Click(object sender, EventArgs e)
    {
      // Status is refreshed right after SendMessage, so the label shows licenseState as it stands
      // when SendMessage returns.
      var message = new VideoOS.Platform.Messaging.Message(EvneNorDefinition.refreshMessageId);
      message.Data = txtInformation.Text.Trim();
      EnvironmentManager.Instance.SendMessage(message);
            UpdateLicenseStatus();
        }

        /// <summary>
        /// The designer attaches this to the Load event, so it runs each time the control is shown.
        /// A null key from GetLicenseKey leaves the box empty, which UpdateLicenseStatus then
        /// treats as the empty case.
        /// </summary>
        private void RecallLicense_Click(object sender, EventArgs e)
    {
      txtInformation.Text = LicenseStore.GetLicenseKey();
            UpdateLicenseStatus();
        }

    private void GenerateSignatureFileButton_Click(object sender, EventArgs e)
    {
      // The string-table default stays as the key if the server lookup below throws.
      string actualLicenseKey = StringTable.GetString4();
      try
      {
        // Takes Slc from the first license entry of the master site's management server. Any
        // exception is swallowed, including the one raised when FirstOrDefault returns null, and
        // the default key is kept.
        ManagementServer managementServer = new ManagementServer(EnvironmentManager.Instance.MasterSite);
        var licenseInformation = managementServer.LicenseInformationFolder.LicenseInformations.FirstOrDefault();
        actualLicenseKey = licenseInformation.Slc;
      }
      catch (Exception) { }

      string signatureFileContent = JsonConvert.SerializeObject(new LicenseInfo(actualLicenseKey, this._description, this._totalDevices), Formatting.Indented);
      var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
      saveFileDialog.Filter = StringTable.GetString153();
      saveFileDialog.FileName = StringTable.GetString154();
      // ShowDialog here returns bool?, so both cancel (false) and null skip the write. A confirmed
      // name overwrites any existing file.
      if (saveFileDialog.ShowDialog() == true)
        System.IO.File.WriteAllText(saveFileDialog.FileName, signatureFileContent);
        }


  }
}
