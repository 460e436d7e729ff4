/*
 * Supports the ribbon control with helpers for settings, tabs and the window caption. Settings are
 * read from and written to per-user registry keys located through a name stored in a key's default
 * value. Tabs, groups and buttons on `_ribbon` can be found, flattened, added or removed, and a
 * reference-edit group is built whose buttons run their `Tag` text through `wrapperObj`. Skins are
 * switched by swapping merged resource dictionaries. The caption is rebuilt from the shared
 * `m_sMainTitle` and a child title, shortened to fit the ribbon width, and reported through
 * `SendMessage`; `m_pCurTab` holds the tab remembered between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EvnoTec.Controls.ZwRibbon;
using ZwRibbonBase;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Drawing;
using ZwRibbonSupport;
using ZwRibbonControls;
using CppInteropWrapper;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Windows.Documents;


namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for CuiRibbon.xaml
    /// </summary>
    public partial class CuiRibbon : UserControl, ZwRibbonBase.IRibbonUI, ZwRibbonBase.IZwWpfMsg
    {
        private void item_Click(object sender, RoutedEventArgs e)
        {
            // The element's Tag holds the command text; `Convert.ToString` turns a null Tag into
            // an empty string, so elements without a Tag run nothing.
            if (!string.IsNullOrEmpty(Convert.ToString((sender as FrameworkElement).Tag)))
                ZwNetBase.ExecuteCommand((sender as FrameworkElement).Tag.ToString());

            // Marks the routed click as handled so it does not bubble further, even when no
            // command was run.
            e.Handled = true;
        }

        /// <summary>
        /// get attributes value
        /// </summary>
        /// <param name="element"></param>
        /// <param name="sAttrName"></param>
        /// <returns></returns>
        private string GetAttrsValue(ZwRibbonBase.ZwRibbonElement element, string sAttrName)
        {
            // An attribute key that is not present yields an empty string rather than null or an
            // exception.
            string sValue = string.Empty;
            if (element.Attrs.Keys.Contains(sAttrName))
            {
                sValue = element.Attrs[sAttrName].ToString();
            }
            return sValue;
        }

        private void AddSubElement(FrameworkElement pParent, FrameworkElement pChild)
        {
            // Only `ItemsControl` and `Panel` parents can take a child; for any other parent the
            // child is dropped without notice.
            if (pParent is System.Windows.Controls.ItemsControl)
            {
                (pParent as System.Windows.Controls.ItemsControl).Items.Add(pChild);
            }
            else if (pParent is System.Windows.Controls.Panel)
            {
                (pParent as System.Windows.Controls.Panel).Children.Add(pChild);
            }
        }

        private string GetConfigStringValue(string sPath, string sID)
        {
            try
            {
                string sRValue = "";
                Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                // The default value of the key at `sPath` names the subkey that holds the
                // settings. For example, a default value "X" leads to "`sPath`\X\CommonSettings".
                Microsoft.Win32.RegistryKey registKey = rootKey.OpenSubKey(sPath);
                string sNeedPathName = registKey.GetValue("") as string;

                string sPathToSettings = sPath + "\\" + sNeedPathName + "\\CommonSettings";
                Microsoft.Win32.RegistryKey MSKey = rootKey.OpenSubKey(sPathToSettings);
                string[] asValues1 = MSKey.GetValueNames();
                if (asValues1.Count() > 0)
                {
                    // `First` throws when no value name matches `sID` case-insensitively; the
                    // catch below then returns null. An empty key returns "" instead.
                    string sValueName = asValues1.First(s => (!string.IsNullOrEmpty(s) && string.Compare(s, sID, true) == 0));
                    if (!string.IsNullOrEmpty(sValueName))
                    {
                        sRValue = MSKey.GetValue(sValueName) as string;
                    }
                }
                MSKey.Close();
                registKey.Close();
                return sRValue;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing key that leaves a null reference, makes the
                // method return null, not an empty string.
                return null;
            }
        }

        private string GetCustomMenuFileString(string sPath)
        {
            try
            {
                string sRValue = "";
                Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey registKey = rootKey.OpenSubKey(sPath);
                string sNeedPathName = registKey.GetValue("") as string;

                string sPathToSettings = sPath + "\\" + sNeedPathName + "\\CommonSettings";
                // The settings key is opened writable because a default `AppPlusFile` value may
                // have to be stored below.
                Microsoft.Win32.RegistryKey MSKey = rootKey.OpenSubKey(sPathToSettings, true);
                registKey.Close();
                if (MSKey == null)
                {
                    // With no CommonSettings key, the roamable support folder plus "ZWCAD" is
                    // returned, and nothing is written.
                    return wrapperObj.GetRoamableSupportFolder() + "ZWCAD";
                }

                string[] asValues1 = MSKey.GetValueNames();
                Boolean bIsExist = false;
                foreach (string sValueName in asValues1)
                {
                    if (!string.IsNullOrEmpty(sValueName) && String.Compare(sValueName, "AppPlusFile", true) == 0)
                    {
                        sRValue = MSKey.GetValue(sValueName) as string;
                        bIsExist = true;
                        break;
                    }
                }

                // On the first call with no `AppPlusFile` value, the default path is saved, so
                // later calls read it back from the registry.
                if (!bIsExist)
                {
                    string sPath1 = wrapperObj.GetRoamableSupportFolder() + "ZWCAD";
                    MSKey.SetValue("AppPlusFile", sPath1, RegistryValueKind.String);
                    sRValue = sPath1;
                }
                MSKey.Close();


                return sRValue;
            }
            catch (Exception ex)
            {
                // Any exception while reading or writing makes the caller receive null.
                return null;
            }
        }

        private void SetConfigStringValue(string sPath, string sID, string sValue)
        {
            try
            {
                Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey tmpKey = rootKey.OpenSubKey(sPath, true);
                string sNeedPathName = tmpKey.GetValue("") as string;

                // Writes go to the Config subkey, not CommonSettings. If that key is absent the
                // call throws, and the empty catch ignores it.
                string sPathToSettings = sPath + "\\" + sNeedPathName + "\\Config";
                RegistryKey MSKey = rootKey.OpenSubKey(sPathToSettings, true);
                MSKey.SetValue(sID, sValue, RegistryValueKind.String);
                MSKey.Close();
                tmpKey.Close();
            }
            catch (Exception ex)
            {

            }
        }

        private void SetCommonSettingsStringValue(string sPath, string sID, string sValue)
        {
            try
            {
                Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey tmpKey = rootKey.OpenSubKey(sPath, true);
                string sNeedPathName = tmpKey.GetValue("") as string;


                string sPathToSettings = sPath + "\\" + sNeedPathName + "\\CommonSettings";
                RegistryKey MSKey = rootKey.OpenSubKey(sPathToSettings, true);
                if (MSKey == null)
                {
                    // Unlike the Config writer, this creates the CommonSettings key when it does
                    // not exist yet.
                    MSKey = rootKey.CreateSubKey(sPathToSettings);
                }
                MSKey.SetValue(sID, sValue, RegistryValueKind.String);
                MSKey.Close();
                tmpKey.Close();
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// it will get all ribbon button list
        /// </summary>
        /// <param name="tab">ribbin contextual tab</param>
        /// <returns>all buttons list</returns>
        private List<FrameworkElement> GetContextTabButtons(RibbonTab tab)
        {
            List<FrameworkElement> buttons = new List<FrameworkElement>();
            if (tab == null)
                return buttons;
            // Each tab item is cast to `RibbonGroup` by the foreach. Items inside a `StackPanel`
            // are expanded one level; other items are added as they are.
            foreach (RibbonGroup item in tab.Items)
            {
                foreach (FrameworkElement ele in item.Items)
                {
                    if (ele is StackPanel)
                    {
                        foreach (FrameworkElement bt in (ele as StackPanel).Children)
                        {
                            if (bt != null)
                                buttons.Add(bt);
                        }
                    }
                    else
                    {
                        if (ele != null)
                            buttons.Add(ele);
                    }
                }
            }
            return buttons;
        }

        /// <summary>
        /// check the ribbon count, if Ribbon's items is zero or less or all tab are contextual, return true, other is false 
        /// </summary>
        /// <returns></returns>
        private bool RibbonTabCountIsZero()
        {
            // Returns true when there are no tabs, or when every tab has a
            // `ContextualTabGroupHeader`. The loop stops at the first normal tab, because one is
            // enough to answer false.
            if (_ribbon.Items.Count == 0)
                return true;
            int nCount = 0;
            foreach (RibbonTab tab in _ribbon.Items)
            {
                if (tab.ContextualTabGroupHeader == null)
                {
                    nCount += 1;
                    break;
                }
            }
            if (nCount > 0)
                return false;
            return true;
        }


        public List<RibbonTab> GetTabs(Ribbon ribbon)
        {
            List<RibbonTab> tabs = new List<RibbonTab>();
            foreach (object item in ribbon.Items)
            {
                // The exact type match skips any item whose type is derived from `RibbonTab`.
                if (item.GetType() == typeof(RibbonTab))
                {
                    tabs.Add(item as RibbonTab);
                }
            }
            return tabs;
        }

        /// <summary>
        /// remove a ribbon group from the ribbon tab
        /// </summary>
        /// <param name="sGroupName">this is group name</param>
        /// <param name="tab">this is ribbon tab</param>
        private void RemoveGroupFromTab(string sGroupName, RibbonTab tab)
        {
            if (string.IsNullOrEmpty(sGroupName))
            {
                return;
            }

            List<RibbonGroup> gplist = GetGroups(tab);
            RibbonGroup gp = null;
            foreach (RibbonGroup gitem in gplist)
            {
                // The header text is compared case-insensitively, and only the first matching
                // group is removed. Groups with a null header never match.
                if (gitem.Header != null && string.Compare(gitem.Header.ToString(), sGroupName, true) == 0)
                {
                    gp = gitem;
                    break;
                }
            }

            if (gp != null)
            {
                tab.Items.Remove(gp);
            }
        }

        /// <summary>
        /// this function adds the reference edit group to the tab.
        /// </summary>
        /// <param name="tab"></param>
        /// 
        private void AddEditGroupToTab(RibbonTab tab)
        {
            if (tab == null)
            {
                return;
            }

            // The group style is taken from the second merged dictionary, so that dictionary must
            // define "RibbonGroupContextual".
            Style refBtnStyle = this.Resources.MergedDictionaries[1]["RibbonGroupContextual"] as Style;

            RibbonGroup gp = new RibbonGroup();
            gp.Style = refBtnStyle;
            gp.Header = ZwWpfHelp.m_ResCenter.GetResource("ID_RB2248", EnumResourceType.Name) as string;//refedit

            // Each button stores its command string in Tag; `Element_Click` later passes that
            // string to `wrapperObj`. The name and tooltip arguments are resource IDs.
            AddButtonToGroup("ID_RB2249", "^C^C_refclose _sav", "ZWRC_REFED_SAVE", "ZWRC_REFED_SAVE", "ID_RB2250", ref gp);
            AddButtonToGroup("ID_RB2251", "^C^C_refclose _disc", "ZWRC_REFED_DISC", "ZWRC_REFED_DISC", "ID_RB2252", ref gp);
            AddButtonToGroup("ID_RB2253", "^C^C_refset _add", "ZWRC_REFED_ADD", "ZWRC_REFED_ADD", "ID_RB2254", ref gp);
            AddButtonToGroup("ID_RB2255", "^C^C_refset _rem", "ZWRC_REFED_RMV", "ZWRC_REFED_RMV", "ID_RB2256", ref gp);
            gp.LargeImageSource = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource("ZWRC_REFED_SAVE", EnumResourceType.ImageWpf, new System.Drawing.Size(32, 32)) as ImageSource;

            // If the tab already has a group with the same header, the new group is discarded, so
            // calling this twice adds only one group.
            AddGroupToTab(gp, tab);
        }

        /// <summary>
        /// it will add Ribbon Group To Tab. so the button in Group will not self add in ribbon tab.
        /// </summary>
        /// <param name="gp">ribbon widget button</param>
        /// <param name="tab">ribbon widget tab</param>
        private void AddGroupToTab(RibbonGroup gp, RibbonTab tab)
        {
            // A group without a header is never added, because duplicate detection depends on the
            // header text.
            if (gp.Header == null)
            {
                return;
            }
            List<RibbonGroup> grouplist = GetGroups(tab);
            foreach (RibbonGroup gitem in grouplist)
            {
                //judging whether group is existence or not, if existence, will return without adding.
                if (gitem.Header != null && string.Compare(gitem.Header.ToString(), gp.Header.ToString(), true) == 0)
                {
                    return;
                }
            }
            tab.Items.Add(gp);
        }

        private List<RibbonGroup> GetGroups(RibbonTab rtab)
        {
            List<RibbonGroup> glist = new List<RibbonGroup>();
            foreach (object gitem in rtab.Items)
            {
                // The exact type match means subclasses of `RibbonGroup` are not returned, and so
                // `RemoveGroupFromTab` and `AddGroupToTab` do not see them.
                if (gitem.GetType() == typeof(RibbonGroup))
                {
                    glist.Add(gitem as RibbonGroup);
                }
            }
            return glist;
        }

        /// <summary>
        /// it will add a button to specified group
        /// </summary>
        /// <param name="sName">resource name</param>
        /// <param name="sCommand">specify to command</param>
        /// <param name="sLargeImage">button large rc name</param>
        /// <param name="sSmallImage">button small rc name</param>
        /// <param name="sToolTipDes">tips info</param>
        /// <param name="gp">group that receives the button</param>
        private void AddButtonToGroup(string sName, string sCommand, string sLargeImage, string sSmallImage, string sToolTipDes, ref RibbonGroup gp)
        {
            // The large image is requested at 32×32 and the small one at 16×16 from the resource
            // center. Labels and tooltips are looked up by ID.
            RibbonButton btn = new RibbonButton()
            {
                Label = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource(sName, EnumResourceType.Name) as string,
                Tag = sCommand,
                LargeImageSource = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource(sLargeImage, EnumResourceType.ImageWpf, new System.Drawing.Size(32, 32)) as ImageSource,
                SmallImageSource = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource(sSmallImage, EnumResourceType.ImageWpf, new System.Drawing.Size(16, 16)) as ImageSource,
            };
            // The tooltip title repeats the label, and the footer uses one fixed resource for
            // every button.
            btn.ToolTipTitle = btn.Label as string;
            btn.ToolTipDescription = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource(sToolTipDes, EnumResourceType.Name) as string;
            btn.ToolTipFooterTitle = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource("ID_RB1043", EnumResourceType.Name) as string;
            btn.Click += new RoutedEventHandler(Element_Click);
            gp.Items.Add(btn);
        }


        /// <summary>
        /// contextual tab button's execute event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Element_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs the command string kept in the button's Tag through `wrapperObj`, passing -1 as
            // the second argument.
            wrapperObj.ExecuteCommand((sender as RibbonButton).Tag.ToString(), -1);
            e.Handled = true;
        }

        /// <summary>
        /// get ribbon right click menu item
        /// </summary>
        /// <returns></returns>
        private RibbonMenuItem GetContextMenu()
        {
            RibbonMenuItem item = new RibbonMenuItem();
            // The menu item passes itself as the command parameter, so the shared `m_cmdContext`
            // receives the item that was invoked.
            item.CommandParameter = item;
            m_cmdContext.CommandText = "";
            m_cmdContext.CommandID = 61602;
            item.Command = m_cmdContext;
            // The checked state is copied from the shared command when the item is built; later
            // changes to the command do not reach this item through this assignment.
            item.IsChecked = m_cmdContext.IsChecked;
            m_cmdContext.CommandName = ZwRibbonBase.ZwWpfHelp.m_ResCenter.GetResource("ID_RB2204", EnumResourceType.Name).ToString();
            item.Header = m_cmdContext.CommandName;
            return item;
        }

        private RibbonTab GetCurrentTabInSaved()
        {
            // When no tab has been saved yet, the first non-contextual tab is saved and returned.
            // If every tab is contextual, the result stays null.
            if (m_pCurTab == null && _ribbon.Items.Count > 0)
            {
                foreach (RibbonTab t in _ribbon.Items)
                {
                    if (t.ContextualTabGroupHeader == null)
                    {
                        m_pCurTab = t;
                        break;
                    }
                }
            }

            return m_pCurTab;
        }

        private void SaveCurrentTab(RibbonTab pTab)
        {
            m_pCurTab = pTab;
        }

        public void SetWindowMax()
        {
            string s = ZwWpfHelp.m_ResCenter.GetResource("ZWRIBBON_16_Restore", EnumResourceType.ImageWpf) as string;
        }

        public void SetWindowMin()
        {
        }

        public void SetWindowNormal()
        {
        }

        public void SETRibbonSkin(int nIndex)
        {
            Uri uri = null;
            // Index 0 and any unknown index load the Black skin; index 1 loads Silver.
            switch (nIndex)
            {
                case 0:
                    uri = new Uri("/ZwcadRibbonStyle;component/Resources/Skins/Black.xaml", UriKind.Relative);
                    break;
                case 1:
                    uri = new Uri("/ZwcadRibbonStyle;component/Resources/Skins/Silver.xaml", UriKind.Relative);
                    break;
                default:
                    uri = new Uri("/ZwcadRibbonStyle;component/Resources/Skins/Black.xaml", UriKind.Relative);
                    break;

            }
            var resourceDict = new ResourceDictionary();
            resourceDict.Source = uri;
            //Insert a new ColorRD into the Dictionaries
            this.Resources.MergedDictionaries.Add(resourceDict);
            //Remove the default ColorRD
            this.Resources.MergedDictionaries.RemoveAt(2);

            if (ZwUCHelp.m_pSkinButton != null)
            {
                foreach (var item in ZwUCHelp.m_pSkinButton.Items)
                {
                    (item as RibbonApplicationMenuItem).IsChecked = false;
                }
                (ZwUCHelp.m_pSkinButton.Items[nIndex] as RibbonApplicationMenuItem).IsChecked = true;
            }
        }

        public void SetHeader(string sHeader)
        {

        }

        public void SetOemAppIcon(string sImagePath)
        {

        }

        public string GetHeader()
        {
            return "";
        }


        public void ShowMDISysBtn(bool bShow)
        {
        }

        public void SetCaptionHead(string sHead)
        {
            if (!string.IsNullOrEmpty(sHead))
            {
                string sTemp = "";
                // Only the old main-title text inside the current caption is replaced, so a
                // child-title suffix is kept. For example, "Old - [a.dwg]" with "Old"→"New" gives
                // "New - [a.dwg]".
                if (m_sMainTitle != sHead)
                {
                    if (Ribbon.Title != null)
                    {
                        sTemp = Ribbon.Title.ToString();
                        sTemp = sTemp.Replace(m_sMainTitle, sHead);
                    }

                    m_sMainTitle = sHead;

                    // When the ribbon has no title yet, only `m_sMainTitle` changes and no caption
                    // message is sent.
                    if (Ribbon.Title != null)
                    {
                        Ribbon.Title = sTemp;
                        SendMessage(null, null, MsgType.RTZWUPDATECAPTIONHEAD, sTemp, null);
                    }
                }
            }
        }

        public void SetChildTitle(string sTitle)
        {
            m_sTempTitle = sTitle;
            // A blank or whitespace-only child title shows the main title alone; otherwise the
            // child title is appended in brackets.
            if (sTitle.Trim().Length == 0)
            {
                Ribbon.Title = m_sMainTitle;
            }
            else
            {
                Ribbon.Title = m_sMainTitle + " - [" + sTitle + "]";
            }

            string strTitle = Ribbon.Title.ToString();
            double dWidth = 0;
            if (Ribbon.QuickAccessToolBar == null)
            {
                // The available width is the ribbon width minus 256, and minus the quick-access
                // toolbar when there is one. Each character is estimated at half the font size.
                dWidth = Ribbon.ActualWidth - 256;
            }
            else
            {
                dWidth = Ribbon.ActualWidth - 256 - Ribbon.QuickAccessToolBar.ActualWidth;
            }
            // Example: width 1000, no toolbar, FontSize 12 gives 744 / 6 = 124. The limit is then
            // 125 characters, and `nLen` = 122 leaves room for "...".
            int nLen = (int)(dWidth / (this.FontSize / 2.0) + 1 - 3);
            if (Ribbon.Title.ToString().Length > dWidth / (this.FontSize / 2.0) + 1)
            {
                int firstIndexRemark = -1;
                int lastIndexRemark = -1;
                firstIndexRemark = strTitle.IndexOf('\\');
                lastIndexRemark = strTitle.LastIndexOf('\\');
                // A caption with at least two backslashes keeps everything up to the first one and
                // from the last one onward. For example, "App - [C:\a\b\c.dwg]" becomes "App -
                // [C:\...\c.dwg]".
                if (firstIndexRemark > 0 && lastIndexRemark > 0 && firstIndexRemark != lastIndexRemark)
                {
                    strTitle = strTitle.Substring(0, firstIndexRemark+1) + "..." + strTitle.Substring(lastIndexRemark);
                }
                else if(nLen > 0)                   
                {
                    // Otherwise the caption is cut to `nLen` characters plus "...", which is three
                    // characters under the limit. A width too small for any text leaves only
                    // "...".
                    strTitle = Ribbon.Title.ToString().Substring(0, nLen) + "...";
                }
                else
                {
                    strTitle = "...";
                }

                Ribbon.Title = strTitle;
            }

            // The message carries the caption actually shown, whether or not it was shortened.
            SendMessage(null, null, MsgType.RTZWUPDATECAPTIONHEAD, strTitle, null);
        }

        public void ZwDataExchange(int nId, string sVal)
        {

        }
        public void ZwDataExchange(int nId, double sVal)
        {

        }
    }
}
