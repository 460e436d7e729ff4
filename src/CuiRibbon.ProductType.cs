/*
 * Trims the ribbon for the running product edition and handles a few ribbon control events.
 * InitProductExcludeItemINI reads an XML file from the program directory into per-edition lists of
 * excluded commands kept in ZwUCHelp. SetProductType then picks one of those lists by edition
 * number and hides every ribbon item whose command macro mentions an excluded name. Because the
 * list overload returns on an empty list, the XML must be read before an edition is applied. A
 * group is collapsed once bHideGroup finds nothing left showing in it. LoadPartCuiMenu and
 * UnloadPartCuiMenu change the partial CUI files held by mainTree and rebuild the ribbon from the
 * current workspace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ZwRibbonSupport;
using System.IO;
using System.Windows.Threading;
using CppInteropWrapper;
using ZwRibbonBase;
using System.Windows.Interop;
using EvnoTec.Controls.ZwRibbon;

namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for CuiRibbon.xaml
    /// </summary>
    public partial class CuiRibbon : UserControl
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so SysMin is 0 and SysNormal is 7.
        /// </summary>
        public enum EnumRibbonMsg : int
        {
            EnumRibbonMsg_SysMin = 0,
            EnumRibbonMsg_SysMax,
            EnumRibbonMsg_SysClose,
            EnumRibbonMsg_MdiSysMin,
            EnumRibbonMsg_MdiSysMax,
            EnumRibbonMsg_MdiSysClose,
            EnumRibbonMsg_SysWindowMove,
            EnumRibbonMsg_SysNormal,
        }

        /// <summary>
        /// CURRENT is -1 and the two that follow take 0 and 1.
        /// </summary>
        public enum SkinValues : int
        {
            ZWCADSTYLE_CURRENT = -1,
            BLACK_INI,
            SILVER_INI
        }

        public static UserControl cuiRibbon = null;
        /// <summary>
        /// A single wrapper shared by every instance, created when the type is first used; it runs
        /// commands and supplies the program directory.
        /// </summary>
        public static CppInteropWrapper.CMCppWrapper wrapperObj = new CppInteropWrapper.CMCppWrapper();
        /// <summary>
        /// These static helpers start as null; of them, this code reads only CircleSideNet, so it
        /// must be assigned before a spinner event arrives.
        /// </summary>
        private static ZwLayerNet LayerNet = null;
        private static ZwTextStyleNet TextStyleNet = null;
        private static ZwDimStyleNet DimStyleNet = null;
        private static ZwFontSizeNet FontSizeNet = null;
        private static ZwColorNet ColorNet = null;
        private static ZwLineTypeNet LineTypeNet = null;
        private static ZwLineWeightNet LineWeightNet = null;
        private static ZwRedoUndoNet RedoUndoNet = null;
        private static ZwDocNet DocNet = null;
        private static zwTableStyleNet tblStyleNet = null;
        private static ZwMleaderStyleNet MLStyleNet = null;
        private static ZwVisualStyleNet VisStyleNet = null;
        private static ZwUCSNet UcsNet = null;
        private static ZwViewNet ViewNet = null;
        private static ZwViewportNet ViewportNet = null;
        private static ZwCirclSideNet CircleSideNet = null;

        private static ZwCommandRibbonMenuItem m_cmdContext = ZwCommandRibbonMenuItem.CreateCommand();

        /// <summary>
        /// On a CommandExecute message, the spinner that raised the event is reset to the current
        /// circle side count; all other message types are ignored. The sender is taken to be a
        /// NumericSpinnerControl, because the cast result is used without a check.
        /// </summary>
        private void combo_MessageProcudureEvent(object sender, ZwRibbonBase.ZwWpfEventArgs e)
        {
            NumericSpinnerControl nUpdown = sender as NumericSpinnerControl;
            ZwWpfMessage Message = (ZwWpfMessage)e.Data;
            switch (Message.type)
            {
                case ZwRibbonBase.MsgType.EnumZwRibbonMessageType_CommandExecute:
                    {
                        int curval = CircleSideNet.GetCurCircleSide();
                        nUpdown.Value = curval;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Runs the text in the find box as a command through the wrapper, passing the number along
        /// unchanged; empty or null text does nothing.
        /// </summary>
        private void combo_FindTextClickEvent(object sender, ZwRibbonBase.ZwWpfEventArgs e)
        {
            ZwUCFindText findTextControl = sender as ZwUCFindText;
            var command = findTextControl.TxtFind.Text;
            if (string.IsNullOrEmpty(command))
                return;
            wrapperObj.ExecuteCommand(command, 61600);
        }
        /// <summary>
        /// A missing file returns quietly, and any load or parse exception is swallowed, so the
        /// entries added before the error stay in place. Entries are appended and never cleared, so
        /// a second call adds duplicates. For example, a child whose first attribute is "std" and
        /// holds an element with first attribute "LINE" adds "LINE" to m_STDExcludeCMD.
        /// </summary>
        private void InitProductExcludeItemINI()
        {
            string strIniFile = wrapperObj.ReturnProgramDir() + "ProductUnSupportCMD.xml";
            if (!File.Exists(strIniFile)) return;
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(strIniFile);
                System.Xml.XmlElement root = doc.DocumentElement;
                if (root == null) return;
                // The list is not reset between nodes, so a node whose edition is not recognised
                // adds its commands to the previous node's list. If the first node is
                // unrecognised, list is null and Add throws, and the catch then ends the read.
                List<string> list = null;
                foreach (System.Xml.XmlNode node in root.ChildNodes)
                {
                    if (node.Attributes != null)
                    {
                        // Only the first attribute is read, whatever its name, and it is compared
                        // without regard to case.
                        if (string.Compare(node.Attributes[0].Value.ToString(),"TRIAL",true) == 0)
                        {
                            list = ZwUCHelp.m_TRIExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(),"STD",true) == 0)
                        {
                            list = ZwUCHelp.m_STDExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(),"PRO",true) == 0)
                        {
                            list = ZwUCHelp.m_PROExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(),"EDU",true) == 0)
                        {
                            list = ZwUCHelp.m_EDUExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(), "DEV", true) == 0)
                        {
                            list = ZwUCHelp.m_DEVExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(), "OEM", true) == 0)
                        {
                            list = ZwUCHelp.m_OEMExcludeCMD;
                        }
                        else if (string.Compare(node.Attributes[0].Value.ToString(), "LIT", true) == 0)
                        {
                            list = ZwUCHelp.m_LITExcludeCMD;
                        }
                    }
                    foreach (System.Xml.XmlNode cmd in node.ChildNodes)
                    {
                        if (cmd.Attributes != null)
                            list.Add(cmd.Attributes[0].Value.ToString());
                    }
                }
            }
            catch (System.Exception )
            {
            }

        }
        /// <summary>
        /// -1, 0 and any unlisted value leave the ribbon as it is. 1, 3, 4, 5 and 6 each apply
        /// their own exclusion list. 2 and 7 first try to load an edition-specific CUIX file, and
        /// apply the list only when LoadCuiFile returns false.
        /// </summary>
        private void SetProductType(ProdType eType)
        {
            switch ((int)eType)
            {
                case (int)-1:
                case (int)0:
                default:
                    {

                    }
                    break;
                case (int)1:
                    {
                        SetProductType(ref ZwUCHelp.m_TRIExcludeCMD);
                    }
                    break;
                case (int)2:
                    {
                        if (!LoadCuiFile("STDMainCuiFile", "ZWCADSTD.CUIX"))
                            SetProductType(ref ZwUCHelp.m_STDExcludeCMD);
                    }
                    break;
                case (int)3:
                    {
                        SetProductType(ref ZwUCHelp.m_PROExcludeCMD);
                    }
                    break;
                case (int)4:
                    {
                        SetProductType(ref ZwUCHelp.m_EDUExcludeCMD);
                    }
                    break;
                case (int)5:
                    {
                        SetProductType(ref ZwUCHelp.m_DEVExcludeCMD);
                    }
                    break;
                case (int)6:
                    {
                        SetProductType(ref ZwUCHelp.m_OEMExcludeCMD);
                    }
                    break;
                case (int)7:
                    {
                        if (!LoadCuiFile("LTMainCuiFile", "ZWCADLT.CUIX"))
                            SetProductType(ref ZwUCHelp.m_LITExcludeCMD);
                    }
                    break;
            }

        }
        /// <summary>
        /// The method returns early when the list is empty or when there is no ZwRibbonMenu. The
        /// first pass handles the two named combo controls. The second walks every command element
        /// in menu.m_cmdList.
        /// </summary>
        private void SetProductType(ref List<string> lst)
        {
            if (lst == null || lst.Count == 0)
                return;
            if (rMenu == null) return;
            ZwRibbonMenu menu = rMenu as ZwRibbonMenu;
            if (menu == null) return;
            List<FrameworkElement> hideElementList = new List<FrameworkElement>();
            foreach (string item in lst)
            {
                // StartsWith here is case-sensitive, while bHideCustomControl compares without
                // regard to case.
                if (item.StartsWith("Ac"))
                {
                    bHideCustomControl(item, "AcMultiLeaderStyleCombo");
                    bHideCustomControl(item, "AcVisualStyleGalleryControl");
                }
            }
            foreach (KeyValuePair<FrameworkElement, RibbonGroup> fm in menu.m_cmdList)
            {
                if (fm.Key.Tag != null && fm.Key.Tag is ZwWpfElement)
                {
                    ZwRibbonElement element = (fm.Key.Tag as ZwWpfElement).m_WpfInfo as ZwRibbonElement;
                    if (element != null)
                    {
                        // Elements that have no MenuMacroID are left as they are.
                        string sMenuMacroID = GetAttrsValue(element, "MenuMacroID");
                        if (!string.IsNullOrEmpty(sMenuMacroID))
                        {
                            ZwCommand cmd = menu.GetElementCommand(sMenuMacroID) as ZwCommand;
                            String lispStr = cmd.GetCommandText();
                            if (string.IsNullOrEmpty(lispStr))
                                continue;
                            // A macro that is only the "^C^C" prefix holds no command name to
                            // match, so it is skipped.
                            if (string.Compare(lispStr, "^C^C", true) == 0)
                                continue;
                            lispStr = lispStr.ToUpper().Trim();

                            // Both sides are uppercased and matched as substrings. For example,
                            // the entry "line" matches "^C^C_LINE" and also "^C^C_PLINE", so one
                            // entry hides every macro that contains it.
                            string nbr = lst.Find(s => lispStr.Contains(s.ToUpper()));
                            if (!string.IsNullOrEmpty(nbr))
                            {
                                // hideElementList gathers every element hidden in this pass, and
                                // bHideStackPanel treats any listed element as hidden whatever its
                                // Visibility.
                                hideElementList.Add(fm.Key);
                                fm.Key.Visibility = Visibility.Collapsed;
                                if (bHideGroup(fm.Value, ref hideElementList))
                                {
                                    fm.Value.Visibility = Visibility.Collapsed;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The method acts only when sID equals sTarget, ignoring case. It then collapses every
        /// combo whose strTag matches sTarget, and returns false in every case.
        /// </summary>
        private bool bHideCustomControl(string sID, string sTarget)
        {
            bool bRet = false;
            if (string.Compare(sTarget, sID, true) == 0)
            {
                List<ComboBoxBase> nbr = m_ComboBoxControls.FindAll(s => {
                    if (s == null) return false;
                    return !string.IsNullOrEmpty(s.strTag) && string.Compare(s.strTag, sTarget, true) == 0; }
                    );
                if (nbr != null)
                {
                    foreach (ComboBoxBase item in nbr)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// Returns true when every direct item is hidden, and true for an empty group. StackPanels
        /// are checked recursively. Any other item counts as hidden unless its Visibility is
        /// Visible, so Hidden counts as hidden here. The loop stops at the first item that is
        /// showing.
        /// </summary>
        bool bHideGroup(RibbonGroup gp, ref List<FrameworkElement> lst)
        {
            bool bRet = true;
            foreach (FrameworkElement fmItem in gp.Items)
            {
                if (fmItem is StackPanel)
                {
                    if (!bHideStackPanel(fmItem as StackPanel, ref lst))
                    {
                        bRet = false;
                        break;
                    }

                }
                else if (fmItem.Visibility == Visibility.Visible)
                {
                    bRet = false;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Any child other than a panel counts as hidden when it is Collapsed or present in lst.
        /// Unlike bHideGroup, a Hidden child that is not listed counts as showing. For example, a
        /// panel with one collapsed button and one Visible button that is not listed returns false.
        /// An empty panel returns true.
        /// </summary>
        bool bHideStackPanel(StackPanel panel, ref List<FrameworkElement> lst)
        {
            bool bRet = true;
            foreach (FrameworkElement item in panel.Children)
            {
                if (item is StackPanel)
                {
                    if (!bHideStackPanel(item as StackPanel, ref lst))
                    {
                        bRet = false;
                        break;
                    }

                }
                else if (item.Visibility != Visibility.Collapsed)
                {
                    if (lst.Find(s => s == item) == null)
                    {

                        bRet = false;
                        break;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// Returns whether mainTree accepted the file; the ribbon is rebuilt only on success.
        /// </summary>
        public bool LoadPartCuiMenu(string sFile)
        {
            if (mainTree.AddPartFile(sFile))
            {
                InitRibbon(mainTree.GetCurrentWS(), false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// An unknown file returns false and leaves the ribbon untouched.
        /// </summary>
        public bool UnloadPartCuiMenu(string sFile)
        {
            ICUIFile file = mainTree.FindFile(sFile);
            if (file != null)
            {
                mainTree.UnLoadFile(file);
                InitRibbon(mainTree.GetCurrentWS(), false);
                return true;
            }
            return false;
        }
    }
}
