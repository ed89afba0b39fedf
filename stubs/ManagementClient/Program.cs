// Stand-in for the Management Client, the host that loads the plug-in: one window with a tab for
// each admin page, showing the item manager's detail control as the host does for a selected node.
using System;
using System.Linq;
using System.Windows.Forms;
using App.Licensing;
using EvneNor;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace ManagementClient
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            EvneNorDefinition definition = new EvneNorDefinition();
            // EvneNorDefinition.Init is not called: its licence check (OperationOnEachDay) names WPF's
            // MessageBox, which Mono cannot load. The two admin item managers that Init registers in
            // the Management Client are made here instead.
            ItemManager maskingPage = new LicenseItemManager(EvneNorDefinition.configItemId);
            ItemManager licensePage = new LicenseDetailItemManager(EvneNorDefinition.playbackItemId, LicenseNative.GetSerialKey(), 0);

            Application.EnableVisualStyles();
            Form window = new Form { Text = definition.Name, Width = 1400, Height = 900 };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            window.Controls.Add(tabs);
            AddPage(tabs, maskingPage);
            AddPage(tabs, licensePage);
            window.Shown += (sender, e) =>
            {
                Fill(maskingPage, EvneNorDefinition.configItemId);
                Fill(licensePage, EvneNorDefinition.playbackItemId);
            };
            Application.Run(window);
        }

        private static void AddPage(TabControl tabs, ItemManager manager)
        {
            manager.Init();
            UserControl control = manager.GenerateDetailUserControl();
            control.Dock = DockStyle.Fill;
            TabPage page = new TabPage(manager.GetItemName());
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
        }

        /// <summary>As the host does when the node is selected: its stored item, or a new one.</summary>
        private static void Fill(ItemManager manager, Guid kind)
        {
            Item item = manager.GetItems().FirstOrDefault()
                ?? new Item(new FQID(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), FolderType.No, kind), manager.GetItemName());
            manager.FillUserControl(item);
        }
    }
}
