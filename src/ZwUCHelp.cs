using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using EvnoTec.Controls.ZwRibbon;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// State and helpers shared by the ribbon and the Customize-User-Interface dialog.
    /// </summary>
    public static class ZwUCHelp
    {
        /// <summary>
        /// The one customization tree: the ribbon loads its files into it and the dialog edits it.
        /// </summary>
        public static ZwCUIMainTree G_MainTree = new ZwCUIMainTree();

        /// <summary>
        /// The host's product edition; Unknown hides nothing.
        /// </summary>
        public static ProdType m_ProdType = ProdType.Unknown;

        /// <summary>
        /// The host's skin menu item, whose sub-items SETRibbonSkin ticks; null when the host has none.
        /// </summary>
        public static RibbonApplicationMenuItem m_pSkinButton;

        // Commands each edition excludes, read from ProductUnSupportCMD.xml (passed by ref, so fields).
        public static List<string> m_TRIExcludeCMD = new List<string>();
        public static List<string> m_STDExcludeCMD = new List<string>();
        public static List<string> m_PROExcludeCMD = new List<string>();
        public static List<string> m_EDUExcludeCMD = new List<string>();
        public static List<string> m_DEVExcludeCMD = new List<string>();
        public static List<string> m_OEMExcludeCMD = new List<string>();
        public static List<string> m_LITExcludeCMD = new List<string>();

        public static object GetResource(string sID, EnumResourceType eType)
        {
            return ZwWpfHelp.m_ResCenter.GetResource(sID, eType);
        }

        /// <summary>
        /// Right click on the ribbon, its quick access toolbar or its application menu: opens the
        /// ribbon's context menu. Menu pop-ups are outside the ribbon's visual tree, so the ribbon
        /// falls back to the one the constructor published.
        /// </summary>
        public static void Element_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
                return;
            CuiRibbon ribbon = element as CuiRibbon;
            if (ribbon == null)
                ribbon = ZwWpfHelp.FindVisualParent<CuiRibbon>(element);
            if (ribbon == null)
                ribbon = CuiRibbon.cuiRibbon as CuiRibbon;
            if (ribbon == null)
                return;
            ribbon.ShowContextMenu(element);
            e.Handled = true;
        }

        /// <summary>
        /// A command-list entry for a ribbon drop-down control; sId (kept in Macro.Command) is the
        /// control's Id, which a drop on a panel row turns into a RibbonControl element.
        /// </summary>
        public static ZwMenuMacro AddCustomControlCommand(string sId, string sName, string sImage, string sCtrlType, string sDesc, int nWidth)
        {
            ZwMenuMacro macro = new ZwMenuMacro();
            macro.UID = "ID_" + sId + "_" + Guid.NewGuid().ToString("N");
            if (macro.Macro == null)
                macro.Macro = new ZwMacro();
            macro.Macro.type = "CustomControl";
            macro.Macro.Name = new LocalTextX { sText = sName };
            macro.Macro.HelpString = new LocalTextX { sText = sDesc };
            macro.Macro.Command = sId;
            macro.Macro.sSmallImage = sImage;
            macro.Macro.sLargeImage = sImage;
            return macro;
        }
    }
}
