using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ZwRibbonBase;
using ZwRibbonControls;

namespace ZwRibbonExample
{
    /// <summary>
    /// Does the host program's part: points the stand-in at the data folder, names the main and
    /// enterprise CUI files in the profile, shows the ribbon with buttons for the host's calls
    /// (the Customize-User-Interface dialog, the skins, loading and unloading a partial file).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") + Path.DirectorySeparatorChar;
            HostStandIn.HostSettings.DataFolder = sData;
            // The host's licence answers unpaid: the trial edition, whose excluded items are hidden.
            ZwUCHelp.m_ProdType = ProdType.Trial;

            string sProfiles = new CppInteropWrapper.CMCppWrapper().getRegistryRootKey() + "\\Profiles";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sProfiles))
            {
                key.SetValue("", "Example");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sProfiles + "\\Example\\CommonSettings"))
            {
                key.SetValue("MainCuiFile", sData + "ZALDELIX.CUIX");
                key.SetValue("EnterpriseCuiFile", sData + "ENTERPRISE.CUIX");
                key.SetValue("AppPlusFile", sData + "AppData.xml");
            }
            // The ribbon keeps its current tab under the profile's Config key.
            Registry.CurrentUser.CreateSubKey(sProfiles + "\\Example\\Config").Close();

            CuiRibbon ribbon = new CuiRibbon();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            AddButton(buttons, "Customize User Interface...", () => ShowCuiDialog(sData));
            AddButton(buttons, "Black skin", () => ribbon.SETRibbonSkin((int)CuiRibbon.SkinValues.BLACK_INI));
            AddButton(buttons, "Silver skin", () => ribbon.SETRibbonSkin((int)CuiRibbon.SkinValues.SILVER_INI));
            AddButton(buttons, "Load EXTRA.CUIX", () => ribbon.LoadPartCuiMenu(sData + "EXTRA.CUIX"));
            AddButton(buttons, "Unload EXTRA.CUIX", () => ribbon.UnloadPartCuiMenu(sData + "EXTRA.CUIX"));
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(ribbon, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(ribbon);
            panel.Children.Add(buttons);
            panel.Children.Add(new Border());

            new Application().Run(new Window { Title = "ZwRibbonControls example", Width = 1200, Height = 700, Content = panel });
        }

        private static void AddButton(Panel panel, string sText, Action action)
        {
            Button btn = new Button { Content = sText, Margin = new Thickness(4) };
            btn.Click += (s, e) => action();
            panel.Children.Add(btn);
        }

        private static void ShowCuiDialog(string sData)
        {
            CuiMainWnd cui = new CuiMainWnd();
            Window dlg = new Window { Title = "Customize User Interface", Width = 1000, Height = 700, Content = cui };
            cui.SetCUIMainTree(ZwUCHelp.G_MainTree);
            cui.Refresh();
            cui.CuiWindowEndEvent += (s, e) =>
            {
                // Cancel: the host drops the dialog's edits by loading its files again.
                if (!(bool)e.Data)
                {
                    ZwUCHelp.G_MainTree.AddCUIFile(sData + "ZALDELIX.CUIX");
                    ZwUCHelp.G_MainTree.AddEnterpriseFile(sData + "ENTERPRISE.CUIX");
                }
                dlg.Close();
            };
            dlg.Closed += (s, e) =>
            {
                cui.UnInit();
                // The host's customize-workspace mode ends with its dialog.
                ZwWpfHelp.m_MsgCenter.SendMessage(null, null, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE, null, null);
            };
            dlg.ShowDialog();
        }
    }
}
