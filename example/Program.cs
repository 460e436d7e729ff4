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
    /// enterprise CUI files in the profile, shows the ribbon and opens the Customize-User-Interface
    /// dialog on a button.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            string sData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") + Path.DirectorySeparatorChar;
            HostStandIn.HostSettings.DataFolder = sData;

            string sProfiles = new CppInteropWrapper.CMCppWrapper().getRegistryRootKey() + "\\Profiles";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sProfiles))
            {
                key.SetValue("", "Example");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sProfiles + "\\Example\\CommonSettings"))
            {
                key.SetValue("MainCuiFile", sData + "ZALDELIX.CUIX");
                key.SetValue("EnterpriseCuiFile", sData + "ENTERPRISE.CUIX");
            }

            Button btnCui = new Button { Content = "Customize User Interface...", Margin = new Thickness(4) };
            btnCui.Click += (s, e) => ShowCuiDialog();
            DockPanel panel = new DockPanel();
            CuiRibbon ribbon = new CuiRibbon();
            DockPanel.SetDock(ribbon, Dock.Top);
            DockPanel.SetDock(btnCui, Dock.Top);
            panel.Children.Add(ribbon);
            panel.Children.Add(btnCui);
            panel.Children.Add(new Border());

            new Application().Run(new Window { Title = "ZwRibbonControls example", Width = 1200, Height = 700, Content = panel });
        }

        private static void ShowCuiDialog()
        {
            CuiMainWnd cui = new CuiMainWnd();
            Window dlg = new Window { Title = "Customize User Interface", Width = 1000, Height = 700, Content = cui };
            cui.SetCUIMainTree(ZwUCHelp.G_MainTree);
            cui.Refresh();
            cui.CuiWindowEndEvent += (s, e) => dlg.Close();
            dlg.Closed += (s, e) => cui.UnInit();
            dlg.ShowDialog();
        }
    }
}
