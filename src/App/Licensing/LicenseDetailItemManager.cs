/*
 * Admin item manager for the license detail node. It hands out a new LicenseDetailControl built
 * from the constructor's text and device count, and it lists items of its kind from the plugin's
 * configuration. It saves nothing, ignores renames, always reports Ok and allows every context
 * menu.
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

  public class LicenseDetailItemManager : ItemManager
  {
    private Guid _kind;
    private string _licenseText;
    private int _totalDevices; 


    /// <summary>
    /// kind narrows every configuration lookup, and the other two values are passed into each new
    /// detail control.
    /// </summary>
    public LicenseDetailItemManager(Guid kind, string licenseText, int totalDevices)
    {
      _kind = kind;
      _licenseText = licenseText;
      _totalDevices = totalDevices;
    }

    public override void Init()
    {

    }

    public override void Close()
    {
    }

    public override UserControl GenerateDetailUserControl()
    {
      // A fresh control on every call with no reference kept, which is why the release and clear
      // overrides have nothing to do.
      return new LicenseDetailControl(_licenseText, _totalDevices);
    }

    public override void ReleaseUserControl()
    {
    }

    public override void ClearUserControl()
    {
    }

    public override void FillUserControl(Item item)
    {
    }

    public override string GetItemName()
    {
      return StringTable.GetString148();
    }

    public override void SetItemName(string itemName)
    {
    }

    /// <summary>
    /// Always succeeds without saving, because the control's edits are sent through messages rather
    /// than kept here.
    /// </summary>
    public override bool ValidateAndSaveUserControl()
    {
      return true;
    }

    public override List<Item> GetItems()
    {
      return Configuration.Instance.GetItemConfigurations(EvneNorDefinition.pluginId, null, this._kind);
    }

    public override List<Item> GetItems(Item parentItem)
    {
      return Configuration.Instance.GetItemConfigurations(EvneNorDefinition.pluginId, parentItem, this._kind);
    }

    public override Item GetItem(FQID fqid)
    {
      // The lookup uses only the ObjectId of fqid, scoped to this plugin and kind.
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
