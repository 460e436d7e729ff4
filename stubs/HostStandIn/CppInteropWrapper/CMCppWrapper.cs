// Part of the stand-in for the host CAD program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using HostStandIn;
using ZwRibbonSupport;

namespace CppInteropWrapper
{
    /// <summary>
    /// The host's C++ core as the ribbon sees it: its command line, folders, registry key and
    /// main window.
    /// </summary>
    public class CMCppWrapper
    {
        private static readonly List<string> m_DropFiles = new List<string>();

        /// <summary>
        /// nId is the menu command id the macro stands for (-1 for none).
        /// </summary>
        public void ExecuteCommand(string sMacro, int nId)
        {
            ZwNetBase.ExecuteCommand(sMacro);
        }

        public string GetDefaultClassicWS()
        {
            return "ZALDELIX Classic";
        }

        public string ReturnProgramDir()
        {
            return HostSettings.DataFolder;
        }

        public string ReturnLocalResDir()
        {
            return (HostSettings.DataFolder ?? "").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public string getRegistryRootKey()
        {
            return "Software\\ZwRibbonExample";
        }

        public string GetRoamableSupportFolder()
        {
            return HostSettings.DataFolder;
        }

        public string getCustomResFileName()
        {
            return "";
        }

        public bool isRibbonApp()
        {
            return true;
        }

        /// <summary>
        /// The ribbon's title-bar requests (CuiRibbon.EnumRibbonMsg: 1 SysMax, 6 SysWindowMove)
        /// act on the host's main window.
        /// </summary>
        public void SendRibbonMsg(int nMsg)
        {
            Console.WriteLine("Ribbon message " + nMsg);
            Window wnd = Application.Current == null ? null : Application.Current.MainWindow;
            if (wnd == null)
                return;
            if (nMsg == 1)
                wnd.WindowState = wnd.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            else if (nMsg == 6 && System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                wnd.DragMove();
        }

        /// <summary>
        /// The stand-in has no drawing view; it reports where focus would go.
        /// </summary>
        public void SetFocusToZcadView()
        {
            Console.WriteLine("Focus: drawing view");
        }

        public void enqueDropOpenFile(string sFile)
        {
            m_DropFiles.Add(sFile);
        }

        public void openDropFiles()
        {
            foreach (string sFile in m_DropFiles)
                Console.WriteLine("open " + sFile);
            m_DropFiles.Clear();
        }
    }
}
