/*
 * Admin item manager whose detail view is a MaskingPanel. It keeps the most recently generated
 * panel so that FillUserControl can populate it, but only while the shared licenseState is
 * Authorized. In every other state, filling shows an error message box instead. Item lookups go
 * through the plugin's configuration, filtered by the kind passed to the constructor.
 */
namespace App.Licensing
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using VideoOS.Platform;
  using VideoOS.Platform.Admin;
  using EvneNor;
  using Localization;

  public class LicenseItemManager : ItemManager
  {
    private Guid _kind;
    /// <summary>
    /// Null until GenerateDetailUserControl runs, then replaced on each call, so filling always
    /// targets the newest panel.
    /// </summary>
    private MaskingPanel _settingsUserControl;

    public LicenseItemManager(Guid kind)
    {
      _kind = kind;
    }

    public override void Init()
    {
    }

    public override void Close()
    {
    }

    public override UserControl GenerateDetailUserControl()
    {
      _settingsUserControl = new MaskingPanel();
      return _settingsUserControl;
    }

    public override void ReleaseUserControl()
    {
    }

    public override void ClearUserControl()
    {
    }

    /// <summary>
    /// If the state is Authorized but no panel exists yet, nothing happens. If the state is None,
    /// Expired or anything else, the error box appears on every fill.
    /// </summary>
    public override void FillUserControl(Item item)
    {
      if (EvneNorDefinition.licenseState == (int)AuthorizationValidStatus.Authorized)
      {
        if (this._settingsUserControl != null)
        {
          this._settingsUserControl.PopulateUserList();
        }
      }
      else
      {
        MessageBox.Show(StringTable.GetString146(), StringTable.GetString147(), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public override string GetItemName()
    {
      return StringTable.GetString148();
    }

    public override void SetItemName(string itemName)
    {
    }

    /// <summary>
    /// Returns true without saving, so leaving the panel is never blocked.
    /// </summary>
    public override bool ValidateAndSaveUserControl()
    {
      return true;
    }

    public override List<Item> GetItems()
    {
      // A null parent asks for the top-level items of this kind.
      return Configuration.Instance.GetItemConfigurations(EvneNorDefinition.pluginId, null, this._kind);
    }

    public override List<Item> GetItems(Item parentItem)
    {
      return Configuration.Instance.GetItemConfigurations(EvneNorDefinition.pluginId, parentItem, this._kind);
    }

    public override Item GetItem(FQID fqid)
    {
      return Configuration.Instance.GetItemConfiguration(EvneNorDefinition.pluginId, this._kind, fqid.ObjectId);
    }

    public override OperationalState GetOperationalState(Item item)
    {
      return OperationalState.Ok;
    }

    public override bool IsContextMenuValid(string menuItemId)
    {
      return true;
    }
  }
}
