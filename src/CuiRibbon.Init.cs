/*
 * Builds and tears down the ribbon UI for the CuiRibbon control. It finds a CUIX customization
 * file, either from a profile registry value or by searching the roamable support folder and then
 * the program directory, loads it into mainTree, and rebuilds the tabs from the current workspace
 * through InitRibbon. InitRibbon first unregisters and clears the controls built last time. It
 * then lets the workspace's ribbon menu fill Ribbon.Items, attaches dialog-launcher macros to
 * groups and adds the extra app tab. Other members read a registry flag and a tooltip XML file,
 * fill application-menu items from m_priMenuConfig, load images from the resource center or the
 * temp folder, and turn clicks on the title strip into move or maximize messages sent through
 * wrapperObj.
 */
namespace ZwRibbonControls
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Interop;

    using EvnoTec.Controls.ZwRibbon;
    using ZwRibbonBase;
    using ZwRibbonSupport;
    using System.Xml;

    public partial class CuiRibbon : UserControl, IRibbonUI, IZwWpfMsg
    {
        /// <summary>
        /// Reads the "Ribbon" value under HKCU\&lt;root&gt;\Profiles\&lt;current
        /// profile&gt;\Config, where the current profile name is the default value of the Profiles
        /// key. Returns false only when that value exists and its text equals "0". A missing value,
        /// any other value, or any exception (for example a missing key leaving pk or ck null)
        /// yields true.
        /// </summary>
        private bool GetRegRibbonValue()
        {
            bool bTrack = true;
            string profileKey = wrapperObj.getRegistryRootKey() + "\\Profiles";
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey pk = rk.OpenSubKey(profileKey);
                string sCurrentProfileName = pk.GetValue("") as string;//current Profile name
                string sCurrentProfileKey = profileKey + "\\" + sCurrentProfileName + "\\Config";
                Microsoft.Win32.RegistryKey ck = rk.OpenSubKey(sCurrentProfileKey);
                pk.Close();

                string[] names = ck.GetValueNames();
                // Value names are matched case-insensitively, so "ribbon" or "RIBBON" also counts,
                // and the loop stops at the first match.
                foreach (string item in names)
                {
                    if (String.IsNullOrEmpty(item))
                        continue;
                    else if (string.Compare(item, "Ribbon", true) == 0)
                    {
                        object value = ck.GetValue(item);
                        // For example, a DWORD 0 turns into the text "0" and gives false, while 1
                        // or any other text gives true.
                        if (value != null && 0 == string.Compare(value.ToString(), "0", true))
                        {
                            bTrack = false;
                            break;
                        }
                        else
                        {
                            bTrack = true;
                            break;
                        }
                    }
                    else
                        continue;
                }
                ck.Close();
            }
            catch (System.Exception)
            {
                return true;
            }
            return bTrack;
        }
        /// <summary>
        /// Adds the extra application tab only after the ribbon has at least one tab, and only when
        /// m_strAppPath holds both AppData.xml and an AppPath subfolder. The ribbon, resource
        /// center and dialog group style are handed to m_TabApp before LoadDataFile and
        /// UpdateAppTab. Any failure is swallowed, so the tabs already built still show.
        /// </summary>
        private void LoadAppPlusTab()
        {
            if (Ribbon.Items.Count == 0)
                return;
            if (!String.IsNullOrEmpty(m_strAppPath) && File.Exists(m_strAppPath + "\\AppData.xml") && Directory.Exists(m_strAppPath + "\\AppPath"))
            {
                try
                {
                    m_TabApp._ribbon = Ribbon;
                    m_TabApp._Resource = ZwWpfHelp.m_ResCenter;
                    m_TabApp._GroupDlgStyle = RibbonGroupWithDlg;
                    m_TabApp.LoadDataFile(m_strAppPath + "\\AppData.xml");
                    m_TabApp.UpdateAppTab();
                }
                catch (System.Exception)
                {
                }
            }
        }
        /// <summary>
        /// Fills ZwWpfHelp.m_ExtendTooltips from ExtendToolTips\ExtendToolTips.xml under the
        /// program folder, with one entry per element child of the root. A missing UID, ImageSource
        /// or Text attribute becomes an empty string. A throw anywhere, from an unreadable file to
        /// a rejected Add, ends the load silently and keeps the entries added before it.
        /// </summary>
        private void LoadExtendTooltipRes()
        {
            string sFilePath = wrapperObj.ReturnProgramDir() + "ExtendToolTips\\ExtendToolTips.xml";
            if (!File.Exists(sFilePath))
                return;
            try
            {
                XmlDocument xDoc = new XmlDocument();
                XmlElement xRoot = null;
                xDoc.Load(sFilePath);
                xRoot = xDoc.DocumentElement;
                if (xRoot == null)
                    return;
                foreach (XmlNode element in xRoot.ChildNodes)
                {
                    // Comments and other non-element nodes carry no tooltip.
                    if (!(element is XmlElement))
                        continue;
                    ZwExtendTooltip xTooltip = new ZwExtendTooltip();
                    xTooltip.sUID = (element.Attributes["UID"] == null ? string.Empty : element.Attributes["UID"].Value.ToString());
                    xTooltip.sImageSource = (element.Attributes["ImageSource"] == null ? string.Empty : element.Attributes["ImageSource"].Value.ToString());
                    xTooltip.sText = (element.Attributes["Text"] == null ? string.Empty : element.Attributes["Text"].Value.ToString());
                    // The key is stored upper-cased, so a UID of "ab_1" is stored under "AB_1".
                    ZwWpfHelp.m_ExtendTooltips.Add(xTooltip.sUID.ToUpper(), xTooltip);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Returns the full path of a customization file, or an empty string if the name is empty
        /// or neither folder has the file. The roamable support folder is tried first, then the
        /// program directory. Folder and name are joined by plain concatenation, so each folder
        /// string must end with a separator.
        /// </summary>
        private string FindCuiFile(string cuiFileName)
        {
            string cuiPath = string.Empty;
            if (String.IsNullOrEmpty(cuiFileName))
                return cuiPath;
            // A name without the extension gets ".CUIX" appended: "MENU" becomes "MENU.CUIX",
            // while "menu.cuix" is kept as given because the test ignores case.
            if (!cuiFileName.EndsWith(".cuix", StringComparison.OrdinalIgnoreCase))
                cuiFileName = cuiFileName + ".CUIX";
            cuiPath = wrapperObj.GetRoamableSupportFolder() + cuiFileName;
            if (!File.Exists(cuiPath))
            {
                cuiPath = wrapperObj.ReturnProgramDir() + cuiFileName;
                if (!File.Exists(cuiPath))
                    cuiPath = string.Empty;
            }
            return cuiPath;
        }
        /// <summary>
        /// Marks the drop handled, queues each dropped path with wrapperObj, and calls
        /// openDropFiles once after the loop so all files go out as one batch. A failure to queue
        /// one file is ignored, and the remaining files are still queued.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            e.Handled = true;
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                foreach (string name in files)
                {
                    try
                    {
                        wrapperObj.enqueDropOpenFile(name);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                wrapperObj.openDropFiles();
            }
        }

        /// <summary>
        /// Re-applies m_sTempTitle through SetChildTitle whenever the rendered size changes, but
        /// skips that while Ribbon.Title is null. The base call keeps the normal size handling.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (Ribbon.Title != null)
                SetChildTitle(m_sTempTitle);
            base.OnRenderSizeChanged(sizeInfo);
        }
        /// <summary>
        /// Resolves the main customization file from the MainCuiFile profile setting. If that
        /// setting is empty, it finds ZALDELIX.CUIX with FindCuiFile and writes the result back. A
        /// missing file prompts the user to fall back to the located default, and declining returns
        /// false. A second check shows an error and returns false if the fallback is also missing.
        /// Only a path that differs, ignoring case, from the loaded main file is added to mainTree,
        /// followed by a ribbon rebuild and the optional enterprise file. A path already loaded
        /// returns true without a rebuild.
        /// </summary>
        public bool LoadCuiFile()
        {
            string pCuixPath = GetConfigStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", "MainCuiFile");
            if (String.IsNullOrEmpty(pCuixPath))
            {
                pCuixPath = FindCuiFile("ZALDELIX.CUIX");
                SetCommonSettingsStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", "MainCuiFile", pCuixPath);
            }
            // For example, a stored "C:\cfg\main" becomes "C:\cfg\main.cuix" before the existence
            // test.
            if (!pCuixPath.EndsWith(".cuix", StringComparison.OrdinalIgnoreCase))
                pCuixPath = pCuixPath + ".cuix";
            if (String.IsNullOrEmpty(pCuixPath) || !File.Exists(pCuixPath))
            {
                // Two resource strings are joined and used as a format string with the path as its
                // only argument. The Yes/No answer decides between the fallback and giving up.
                String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString() +
                    ZwWpfHelp.m_ResCenter.GetResource("ID_RB3799", EnumResourceType.Strings).ToString();
                String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                if (MessageBoxResult.Yes == MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle, MessageBoxButton.YesNo))
                {
                    pCuixPath = FindCuiFile("ZALDELIX.CUIX");
                }
                else
                    return false;
            }
            if (!String.IsNullOrEmpty(pCuixPath) && !pCuixPath.EndsWith(".cuix", StringComparison.OrdinalIgnoreCase))
                pCuixPath = pCuixPath + ".CUIX";
            // This second check catches a fallback that FindCuiFile could not find, so it only
            // reports the error without offering another retry.
            if (String.IsNullOrEmpty(pCuixPath) || !File.Exists(pCuixPath))
            {
                String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString();
                String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle);
                return false;
            }
            // Comparing against the loaded main file, ignoring case, keeps repeated calls with the
            // same path from rebuilding the ribbon.
            if (mainTree.MainCuiFile == null || String.Compare((mainTree.MainCuiFile as ZwCUIFile).FullFileName, pCuixPath, true) != 0)
            {
                if (!mainTree.AddCUIFile(pCuixPath))
                {
                    String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString();
                    String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                    MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle);
                    return false;
                }
                //init the ribbon
                InitRibbon(mainTree.GetCurrentWS(), false);
                //try to load enterprise favorites file
                pCuixPath = GetConfigStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", "EnterpriseCuiFile");
                // The enterprise file is attached only after the ribbon is rebuilt, and is skipped
                // silently when the setting is empty or the file is missing.
                if (!String.IsNullOrEmpty(pCuixPath) && File.Exists(pCuixPath))
                {
                    mainTree.AddEnterpriseFile(pCuixPath);
                }
            }
            return true;
        }
        /// <summary>
        /// Follows the same flow as the parameterless overload, but the caller supplies the profile
        /// setting name (sKeyPath) and the fallback file name that FindCuiFile searches for
        /// (sFilePath). The enterprise file is still read from the fixed EnterpriseCuiFile setting.
        /// </summary>
        public bool LoadCuiFile(string sKeyPath, string sFilePath)
        {
            string pCuixPath = GetConfigStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", sKeyPath);
            if (String.IsNullOrEmpty(pCuixPath))
            {
                pCuixPath = FindCuiFile(sFilePath);
                SetCommonSettingsStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", sKeyPath, pCuixPath);
            }
            if (!pCuixPath.EndsWith(".cuix", StringComparison.OrdinalIgnoreCase))
                pCuixPath = pCuixPath + ".cuix";
            if (String.IsNullOrEmpty(pCuixPath) || !File.Exists(pCuixPath))
            {
                String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString() +
                    ZwWpfHelp.m_ResCenter.GetResource("ID_RB3799", EnumResourceType.Strings).ToString();
                String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                if (MessageBoxResult.Yes == MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle, MessageBoxButton.YesNo))
                {
                    pCuixPath = FindCuiFile(sFilePath);
                }
                else
                    return false;
            }
            if (!String.IsNullOrEmpty(pCuixPath) && !pCuixPath.EndsWith(".cuix", StringComparison.OrdinalIgnoreCase))
                pCuixPath = pCuixPath + ".CUIX";
            if (String.IsNullOrEmpty(pCuixPath) || !File.Exists(pCuixPath))
            {
                String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString();
                String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle);
                return false;
            }
            // If the resolved file is already the main file, the method returns true without
            // touching mainTree or the ribbon.
            if (mainTree.MainCuiFile == null || String.Compare((mainTree.MainCuiFile as ZwCUIFile).FullFileName, pCuixPath, true) != 0)
            {
                if (!mainTree.AddCUIFile(pCuixPath))
                {
                    String sFormat = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3798", EnumResourceType.Strings).ToString();
                    String sTitle = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3800", EnumResourceType.Strings).ToString();
                    MessageBox.Show(String.Format(sFormat, pCuixPath), sTitle);
                    return false;
                }
                //init the ribbon
                InitRibbon(mainTree.GetCurrentWS(), false);
                //try to load enterprise favorites file
                pCuixPath = GetConfigStringValue(wrapperObj.getRegistryRootKey() + "\\Profiles", "EnterpriseCuiFile");
                if (!String.IsNullOrEmpty(pCuixPath) && File.Exists(pCuixPath))
                {
                    mainTree.AddEnterpriseFile(pCuixPath);
                }
            }
            return true;
        }
        /// <summary>
        /// Creates two contextual tab groups, RibbonConTab_ExternRef and RibbonConTab_TableCell,
        /// keeps them in m_RefGroup and m_TableGroup, and gives each a localized header.
        /// </summary>
        private void InitContextGroup()
        {
            m_RefGroup = AddContextGroup("RibbonConTab_ExternRef");
            m_RefGroup.Header = ZwWpfHelp.m_ResCenter.GetResource("ID_RB2234", EnumResourceType.Strings) as String;
            m_TableGroup = AddContextGroup("RibbonConTab_TableCell");
            m_TableGroup.Header = ZwWpfHelp.m_ResCenter.GetResource("ID_RB2409", EnumResourceType.Strings) as String;
        }
        /// <summary>
        /// New groups start collapsed, so they stay hidden until other code changes their
        /// Visibility. The name set here is how the group is identified.
        /// </summary>
        private RibbonContextualTabGroup AddContextGroup(String sName)
        {
            RibbonContextualTabGroup item = new RibbonContextualTabGroup();
            item.Name = sName;
            item.Visibility = Visibility.Collapsed;
            _ribbon.ContextualTabGroups.Add(item);
            return item;
        }

        /// <summary>
        /// Recursively hooks the shared right-click handler onto element and every FrameworkElement
        /// found below it. Calling this again on the same tree subscribes the handler again, so one
        /// press would then run it once per subscription.
        /// </summary>
        private void SetElementContextMenu(FrameworkElement element)
        {
            if (element != null)
            {
                element.MouseRightButtonDown += new MouseButtonEventHandler(element_MouseRightButtonDown);
                foreach (FrameworkElement item in ZwWpfHelp.FindVisualChildren<FrameworkElement>(element))
                {
                    SetElementContextMenu(item);
                }
            }
        }
        #region ribbon move or title bar double click
        void element_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ZwUCHelp.Element_MouseRightButtonDown(sender, e);
        }
        /// <summary>
        /// Treats two left-button releases less than 500 ms apart as a double click. If the second
        /// release lands inside the application menu's rectangle, measured from the ribbon's
        /// top-left corner, and the menu's drop-down is closed, a command string is sent through
        /// wrapperObj.ExecuteCommand. The second release is marked handled either way.
        /// </summary>
        private void ApplicationMenu_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            int tick = Environment.TickCount;
            // For example, a release at tick 10000 followed by one at 10350 gives 350, which is
            // under 500. The next release is then compared with 10350 because the tick is stored
            // on every call.
            if (tick - m_iTickCount < 500)
            {
                Rect PinRect = new Rect(0, 0, Ribbon.ApplicationMenu.ActualWidth, Ribbon.ApplicationMenu.ActualHeight);
                if (PinRect.Contains(e.GetPosition(Ribbon)))
                {
                    if (!Ribbon.ApplicationMenu.IsDropDownOpen)
                    {
                        //解决多文档时UI未激活的现象 
                        wrapperObj.ExecuteCommand("^C^C_quit", 0xE141);
                    }
                }
                e.Handled = true;
            }
            m_iTickCount = tick;
        }
        /// <summary>
        /// A double click inside the title strip sends the SysMax message, and one outside it is
        /// marked handled and dropped. The strip starts after the combined widths of the quick
        /// access toolbar and the application menu, ends 150 pixels before the control's right
        /// edge, and is 3 pixels taller than the toolbar.
        /// </summary>
        private void CuiRibbon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
                return;
            Point pt = e.GetPosition(this);
            Rect TitleRect = new Rect();
            TitleRect.X = TitleRect.Y = 0;
            // For example, a 200 wide toolbar, a 50 wide menu, a control 1000 wide and a toolbar
            // 22 high give X 250, width 600 and height 25, so points with x from 250 to 850 and y
            // from 0 to 25 count.
            TitleRect.X = Ribbon.QuickAccessToolBar.ActualWidth + Ribbon.ApplicationMenu.ActualWidth;
            // Convert.ToInt32 rounds the width and height to whole pixels. If the ribbon is
            // narrower than the offset plus 150, the width is held at 0 so the Size constructor
            // does not throw.
            TitleRect.Size = new Size(Math.Max(0, Convert.ToInt32(this.ActualWidth - TitleRect.X - 150)), Convert.ToInt32(Ribbon.QuickAccessToolBar.ActualHeight + 3));
            if (!TitleRect.Contains(pt))
            {
                e.Handled = true;
                return;
            }
            wrapperObj.SendRibbonMsg((int)EnumRibbonMsg.EnumRibbonMsg_SysMax);
            e.Handled = true;
        }
        private void CuiRibbon_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Uses the same title strip test as the double-click handler. A left press inside the
        /// strip sends SysWindowMove and is marked handled. Presses outside it, or while the right
        /// button is held, pass through untouched.
        /// </summary>
        private void CuiRibbon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
                return;
            Point pt = e.GetPosition(this);
            Rect TitleRect = new Rect();
            TitleRect.X = TitleRect.Y = 0;
            TitleRect.X = Ribbon.QuickAccessToolBar.ActualWidth + Ribbon.ApplicationMenu.ActualWidth;
            TitleRect.Size = new Size(Math.Max(0, Convert.ToInt32(this.ActualWidth - TitleRect.X - 150)), Convert.ToInt32(Ribbon.QuickAccessToolBar.ActualHeight + 3));
            if (!TitleRect.Contains(pt))
                return;
            wrapperObj.SendRibbonMsg((int)EnumRibbonMsg.EnumRibbonMsg_SysWindowMove);
            e.Handled = true;
        }
        #endregion
        /// <summary>
        /// Logs only the stack trace of an unhandled exception, passing its length to
        /// Win32.WriteLogFile. An exception without a stack trace writes nothing.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            //必要
            //UI模块中，崩溃信息没办法抛到main，自己记录所有unhandled exception
            Exception ex = e.ExceptionObject as Exception;
            string strStackTrace = ex.StackTrace;
            if (strStackTrace != null)
            {
                Win32.WriteLogFile(strStackTrace, strStackTrace.Length);
            }
        }
        /// <summary>
        /// Exposes the named Ribbon element under the name _ribbon, which InitRibbon hands to the
        /// ribbon menu and AddContextGroup adds groups to.
        /// </summary>
        public global::EvnoTec.Controls.ZwRibbon.Ribbon _ribbon { get { return this.Ribbon; } }
        /// <summary>
        /// Binds each application menu item to a row of m_priMenuConfig by index through
        /// SetControlData. ID_Recover and ID_Recover2 both take row 17.
        /// </summary>
        private void InitApplicationMenu()
        {
            SetControlData(ID_New, 0);
            SetControlData(ID_Open, 1);
            SetControlData(ID_Save, 2);
            SetControlData(ID_Saveas, 3);
            SetControlData(ID_Print, 4);
            SetControlData(ID_Preview, 5);
            SetControlData(ID_Close, 6);
            SetControlData(ID_DWG_CLOSE, 7);
            SetControlData(ID_WINDOW_CLOSEALL, 8);
            SetControlData(ID_OPTIONS, 9);
            SetControlData(ID_Quit, 9);
            SetControlData(ID_OPTIONS, 10);
            SetControlData(ID_ETRANSMIT, 11);
            SetControlData(ID_DrawingUtilities, 12);
            SetControlData(ID_Dwgprops, 13);
            SetControlData(ID_Units, 14);
            SetControlData(ID_Audit, 15);
            SetControlData(ID_Purge, 16);
            SetControlData(ID_Recover, 17);
            SetControlData(ID_OPTIONS, 18);
            SetControlData(ID_Quit, 19);
            SetControlData(ID_Recover2, 17);
            SetControlData(ID_DrawingRecover, 20);
            SetControlData(ID_3DOpen, 21);
        }
        /// <summary>
        /// Shows the full application menu when visible is true. When it is false, only New, Open,
        /// Quit and ID_Recover2 stay visible. ID_Recover and ID_Recover2 swap, so exactly one of
        /// the two recover items shows in each mode.
        /// </summary>
        private void SetApplicationMenuOnRibbonVisibleEvent(bool visible)
        {
            if (visible)
            {
                ID_New.Visibility = Visibility.Visible;
                ID_Open.Visibility = Visibility.Visible;
                ID_Save.Visibility = Visibility.Visible;
                ID_Saveas.Visibility = Visibility.Visible;
                ID_Print.Visibility = Visibility.Visible;
                ID_Preview.Visibility = Visibility.Visible;
                ID_Close.Visibility = Visibility.Visible;
                ID_DWG_CLOSE.Visibility = Visibility.Visible;
                ID_WINDOW_CLOSEALL.Visibility = Visibility.Visible;
                ID_OPTIONS.Visibility = Visibility.Visible;
                ID_Quit.Visibility = Visibility.Visible;
                ID_ETRANSMIT.Visibility = Visibility.Visible;
                ID_3DOpen.Visibility = Visibility.Visible;
                ID_DrawingUtilities.Visibility = Visibility.Visible;
                ID_Dwgprops.Visibility = Visibility.Visible;
                ID_Units.Visibility = Visibility.Visible;
                ID_Audit.Visibility = Visibility.Visible;
                ID_Purge.Visibility = Visibility.Visible;
                ID_Recover.Visibility = Visibility.Visible;
                ID_Recover2.Visibility = Visibility.Collapsed;
                ID_DrawingRecover.Visibility = Visibility.Visible;
            }
            else
            {
                ID_New.Visibility = Visibility.Visible;
                ID_Open.Visibility = Visibility.Visible;
                ID_Save.Visibility = Visibility.Collapsed;
                ID_Saveas.Visibility = Visibility.Collapsed;
                ID_Print.Visibility = Visibility.Collapsed;
                ID_Preview.Visibility = Visibility.Collapsed;
                ID_Close.Visibility = Visibility.Collapsed;
                ID_DWG_CLOSE.Visibility = Visibility.Collapsed;
                ID_WINDOW_CLOSEALL.Visibility = Visibility.Collapsed;
                ID_OPTIONS.Visibility = Visibility.Collapsed;
                ID_Quit.Visibility = Visibility.Visible;
                ID_ETRANSMIT.Visibility = Visibility.Collapsed;
                ID_3DOpen.Visibility = Visibility.Collapsed;
                ID_DrawingUtilities.Visibility = Visibility.Collapsed;
                ID_Dwgprops.Visibility = Visibility.Collapsed;
                ID_Units.Visibility = Visibility.Collapsed;
                ID_Audit.Visibility = Visibility.Collapsed;
                ID_Purge.Visibility = Visibility.Collapsed;
                ID_Recover.Visibility = Visibility.Collapsed;
                ID_Recover2.Visibility = Visibility.Visible;
                ID_DrawingRecover.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// DestroyControls runs first and UnRegMessage second. The three control lists are cleared
        /// only after UnRegMessage has walked them, so every tracked control is unsubscribed before
        /// it is dropped.
        /// </summary>
        private void UnInitControls()
        {
            DestroyControls();
            UnRegMessage();
            m_ComboBoxControls.Clear();
            m_ListControls.Clear();
            m_OtherCustomControls.Clear();
        }

        /// <summary>
        /// Unsubscribes each tracked combo box, list box and numeric spinner, then unsubscribes
        /// this control from Msg_RibbonStateChanged. Other control types in m_OtherCustomControls
        /// are skipped.
        /// </summary>
        private void UnRegMessage()
        {
            foreach (ComboBoxBase item in m_ComboBoxControls)
            {
                item.UnRegMessage();
            }
            foreach (ListBoxBase item in m_ListControls)
            {
                item.UnRegMessage();
            }
            foreach (Control item in m_OtherCustomControls)
            {
                if (item is NumericSpinnerControl)
                    (item as NumericSpinnerControl).UnRegMessage();
            }
            m_MsgCenter.UnSubscribeMsg(this, MsgType.Msg_RibbonStateChanged);
        }
        /// <summary>
        /// Reverses UnRegMessage over the same lists: re-registers each combo box, list box and
        /// numeric spinner, then subscribes this control to Msg_RibbonStateChanged again.
        /// </summary>
        private void ReRegMessage()
        {
            foreach (ComboBoxBase item in m_ComboBoxControls)
            {
                item.ReRegistObject();
            }
            foreach (ListBoxBase item in m_ListControls)
            {
                item.ReRegistObject();
            }
            foreach (Control item in m_OtherCustomControls)
            {
                if (item is NumericSpinnerControl)
                    (item as NumericSpinnerControl).ReRegistObject();
            }
            m_MsgCenter.SubscribeMsg(this, MsgType.Msg_RibbonStateChanged);
        }
        /// <summary>
        /// Rebuilds the ribbon from a workspace, and a null workspace leaves everything unchanged.
        /// It clears the quick access toolbar, unregisters and drops tracked controls, empties the
        /// tabs, and lets the workspace's ribbon menu fill Ribbon.Items. Each group that references
        /// a panel with a dialog-launcher command then gets the RibbonGroupWithDlg style. When
        /// bFirst is false and DocNet exists, DocNet.SetNeedActivateAllCC is called.
        /// </summary>
        private void InitRibbon(ICUIWorkSpace pCurSpace, bool bFirst)
        {
            if (pCurSpace == null)
                return;
            if (_ribbon.QuickAccessToolBar != null)
                _ribbon.QuickAccessToolBar.Items.Clear();
            UnInitControls();
            Ribbon.Items.Clear();
            rMenu = pCurSpace.GetRibbonMenu();
           (rMenu as ZwRibbonMenu)._ribbon = this._ribbon;
            // The menu receives this ribbon before Init runs, and Ribbon.Items is counted only
            // after Init, so m_TabCount reflects the tabs Init added.
            rMenu.Init();
            m_bIsRibbon = true;
            m_TabCount = Ribbon.Items.Count;
            //reset the contextual group
            foreach (RibbonTab tab in Ribbon.Items)
            {
                if (tab != null)
                {
                    foreach (RibbonGroup group in tab.Items)
                    {
                        ZwRibbonPanelSourceReference item = (((group.Tag as ZwWpfElement).m_WpfInfo) as ZwRibbonPanelSourceReference);
                        if (item != null)
                        {
                            // The panel is looked up in the workspace's CUI file by UID, ignoring
                            // case, using the PanelId stored in the group's element info.
                            ZwRibbonPanelSource pPanel = ((pCurSpace as ZwCUIWorkSpace).m_pCuiFile as ZwCUIFile).m_Panels.Find(s => string.Compare(item.PanelId, s.UID, true) == 0);
                            if (pPanel != null && !String.IsNullOrEmpty(pPanel.DialogBoxLauncher.CommandID))
                            {
                                ZwMenuMacro pMacro = ((pCurSpace as ZwCUIWorkSpace).m_pCuiFile as ZwCUIFile).GetMacroById(pPanel.DialogBoxLauncher.CommandID);
                                group.Style = RibbonGroupWithDlg;
                                // The Tag is replaced by the launcher macro, so from here on this
                                // group's Tag holds a ZwMenuMacro instead of the element info.
                                group.Tag = pMacro;
                            }
                        }
                    }
                }
            }
            if (!bFirst && DocNet != null)
                DocNet.SetNeedActivateAllCC();
            // Selects the first tab when tabs exist but none is selected.
            if (Ribbon.Items.Count > 0 && Ribbon.SelectedIndex < 0)
                Ribbon.SelectedIndex = 0;
            // LoadAppPlusTab runs after the tabs are built because it returns early when the
            // ribbon has no tabs.
            LoadAppPlusTab();
            if (ZwUCHelp.m_ProdType != ProdType.Unknown)
            {
                this.SetProductType(ZwUCHelp.m_ProdType);
            }
        }
        //setup the systembuttons
        private void InitSystemButton()
        {

        }
        private object GetResource(string sID, EnumResourceType eType)
        {
            return ZwWpfHelp.m_ResCenter.GetResource(sID, eType);
        }
        /// <summary>
        /// Fetches an image resource and asks for IconsLarge whenever Icons is requested. An
        /// ImageSource is returned directly. A System.Drawing.Icon is saved to a memory stream and
        /// decoded into a BitmapImage. Anything else, or any exception, gives null.
        /// </summary>
        private ImageSource GetImage(string sID, EnumResourceType type)
        {
            try
            {
                EnumResourceType eType = (type == EnumResourceType.Icons ? EnumResourceType.IconsLarge : type);
                object res = ZwWpfHelp.m_ResCenter.GetResource(sID, eType);
                if (res is ImageSource)
                    return res as ImageSource;
                else
                {
                    System.Drawing.Icon ico = res as System.Drawing.Icon;
                    if (ico == null)
                        return null;

                    Stream ms = new MemoryStream();
                    ico.Save(ms);
                    // Save leaves the stream positioned at its end, so it is rewound before the
                    // BitmapImage reads from it.
                    ms.Position = 0;

                    BitmapImage tmpBmpImg = new BitmapImage();
                    tmpBmpImg.BeginInit();
                    tmpBmpImg.StreamSource = ms;
                    tmpBmpImg.EndInit();

                    return tmpBmpImg;
                }
            }
            catch (System.Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Looks for &lt;sName&gt;.ico in a folder named after the main CUI file's MenuFileName
        /// inside the temp directory. It returns the first frame whose width and height equal size,
        /// so a 16x16 request picks the 16x16 frame of a multi-size icon. It returns null when
        /// there is no main file, no icon file or no matching frame.
        /// </summary>
        private ImageSource GetImageFromFile2(string sName, System.Drawing.Size size)
        {
            ImageSource imgSrc = null;
            string sFileName = sName + ".ico";

            if (mainTree.MainCuiFile == null)
                return imgSrc;
            string filePath = System.IO.Path.GetTempPath() + (mainTree.MainCuiFile as ZwCUIFile).MenuFileName + "\\" + sFileName;
            if (File.Exists(filePath))
            {
                IconBitmapDecoder id = new IconBitmapDecoder(new Uri(filePath, UriKind.Absolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

                foreach (var frame in id.Frames)
                {
                    if (frame.Width == size.Width && frame.Height == size.Height)
                    {
                        imgSrc = frame;
                        break;
                    }
                }
            }
            return imgSrc;
        }
        /// <summary>
        /// Uses the same temp folder lookup for &lt;sName&gt;.bmp and returns a BitmapImage, or
        /// null. Unlike the .ico variant, it also returns null when mainTree itself is null.
        /// </summary>
        private ImageSource GetImageFromFile(string sName)
        {
            BitmapImage imgSrc = null;
            string sFileName = sName + ".bmp";

            if (mainTree == null || mainTree.MainCuiFile == null)
                return imgSrc;
            string filePath = System.IO.Path.GetTempPath() + (mainTree.MainCuiFile as ZwCUIFile).MenuFileName + "\\" + sFileName;
            if (File.Exists(filePath))
            {
                imgSrc = new BitmapImage(new Uri(filePath, UriKind.Absolute));
            }
            return imgSrc;
        }
        /// <summary>
        /// Fills a menu item from row nIndex of m_priMenuConfig. Column 1 holds the header string
        /// ID, column 2 the image ID, column 3 the tag, and columns 4 to 6 the tooltip title,
        /// description and footer IDs.
        /// </summary>
        private void SetControlData(RibbonApplicationMenuItem item, int nIndex)
        {
            item.Header = ZwWpfHelp.m_ResCenter.GetResource(m_priMenuConfig[nIndex, 1], EnumResourceType.Strings).ToString();
            item.ImageSource = GetImage(m_priMenuConfig[nIndex, 2], EnumResourceType.IconsLarge);
            item.Tag = m_priMenuConfig[nIndex, 3];
            // When column 4 is empty or null, the item gets no tooltip and neither the click nor
            // the right-click handler is attached.
            if (String.Empty == m_priMenuConfig[nIndex, 4] || m_priMenuConfig[nIndex, 4] == null)
                return;
            item.ToolTipTitle = ZwWpfHelp.m_ResCenter.GetResource(m_priMenuConfig[nIndex, 4], EnumResourceType.Strings).ToString();
            item.ToolTipDescription = ZwWpfHelp.m_ResCenter.GetResource(m_priMenuConfig[nIndex, 5], EnumResourceType.Strings).ToString();
            item.ToolTipFooterTitle = ZwWpfHelp.m_ResCenter.GetResource(m_priMenuConfig[nIndex, 6], EnumResourceType.Strings).ToString();
            item.Click += new RoutedEventHandler(item_Click);
            item.MouseRightButtonDown += new MouseButtonEventHandler(element_MouseRightButtonDown);
        }
    }
}
