// Stand-in for the VideoOS.Platform SDK's administration types: the item manager whose controls the
// Management Client shows for a node of its tree.
using System.Collections.Generic;
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    public enum OperationalState
    {
        Ok
    }

    public abstract class ItemManager
    {
        public abstract void Init();
        public abstract void Close();
        public abstract UserControl GenerateDetailUserControl();
        public abstract void ReleaseUserControl();
        public abstract void ClearUserControl();
        public abstract void FillUserControl(Item item);
        public abstract string GetItemName();
        public abstract void SetItemName(string itemName);
        public abstract bool ValidateAndSaveUserControl();
        public abstract List<Item> GetItems();
        public abstract List<Item> GetItems(Item parentItem);
        public abstract Item GetItem(FQID fqid);
        public abstract OperationalState GetOperationalState(Item item);
        public abstract bool IsContextMenuValid(string menuItemId);
    }
}
