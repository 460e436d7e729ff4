/*
 * Builds a WPF ribbon user control and keeps its selected tab in the registry. The constructor
 * first registers resource files and subscribes the control to a long list of ribbon message types
 * on the shared message center. It then builds the XAML tree, reads group and contextual-tab
 * styles from the resources, runs the menu, contextual-group and CUI loaders, and attaches mouse,
 * selection and context-menu handlers. Last it creates the helper objects and restores the saved
 * tab. The selected tab's header text is held in sCurTabID, read from a per-profile Config
 * registry key by ShowCurTabID and written back to that key by SaveCurTab from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZwRibbonBase;
using ZwRibbonSupport;

using EvnoTec.Controls.ZwRibbon;

namespace ZwRibbonControls
{
    public partial class CuiRibbon : UserControl, IRibbonUI, IZwWpfMsg
    {
        #region for binding

        private List<ComboBoxBase> m_ComboBoxControls = new List<ComboBoxBase>();
        private List<ListBoxBase> m_ListControls = new List<ListBoxBase>();
        private List<Control> m_OtherCustomControls = new List<Control>();
        /// <summary>
        /// Builds a new list on each call, with combo boxes first, then list boxes, then the other
        /// controls, so a caller that adds or removes items does not change the three backing
        /// lists.
        /// </summary>
        public List<Control> GetCustomControls() {
            List<Control> ctrlList = new List<Control>();
            ctrlList.AddRange(m_ComboBoxControls);
            ctrlList.AddRange(m_ListControls);
            ctrlList.AddRange(m_OtherCustomControls);
            return ctrlList;
        }
        #endregion

        private CWpfMessageCenter m_MsgCenter;
        private CZwTabApp m_TabApp = new CZwTabApp();
        private bool m_bIsRibbon = false;
        private bool m_bIsCustomControlsEnabled = true;
        /// <summary>
        /// Each row of this table holds seven strings, and some rows leave one or more columns
        /// empty, so code that reads it has to accept empty strings as well as IDs.
        /// </summary>
        public string[,] m_priMenuConfig = new string[,] {
            {"ID_New", "ID_RB1684", "ZWRC_NEW", "^C^C_new", "ID_RB1684", "ID_RB1005", "ID_RB1043"},
            {"ID_Open", "ID_RB1687","ZWRC_OPEN","^C^C_open","ID_RB1687","ID_RB1006","ID_RB1043"},
            {"ID_Save","ID_RB1776","ZWRC_SAVE","^C^C_qsave","ID_RB1776","ID_RB1009","ID_RB1043"},
            {"ID_Saveas", "ID_RB1777","ZWRC_SAVEAS","^C^C_saveas","ID_RB1777","ID_RB1010","ID_RB1043"},
            {"ID_Print", "ID_RB1719","ZWRC_PRINT","^C^C_plot","ID_RB1719","ID_RB1733","ID_RB1043"},
            {"ID_Preview", "ID_RB1718","ZWRC_PREVIEW","^C^C_preview","ID_RB1718","ID_RB1735","ID_RB1043"},
            {"ID_Close", "ID_RB1307","ZWRC_CLOSE","^C^C_close","ID_RB1307","ID_RB1308","ID_RB1043"},

            {"ID_DWG_CLOSE", "ID_RB1490","ZWRC_CLOSE","^C^C_close","ID_RB1490","ID_RB1011","ID_RB1043"},
            {"ID_WINDOW_CLOSEALL", "ID_RB1929","ZWRC_CLOSEALL","^C^C_closeall","ID_RB1929","ID_RB1012","ID_RB1043"},
            {"ID_Quit", "ID_RB1745","ZWRC_QUIT","^C^C_quit","","","ID_RB1043"},

            {"ID_OPTIONS", "ID_RB2135","ZWRC_OPTIONS","^C^C_options","","","ID_RB1043"},
            {"ID_ETRANSMIT", "ID_RB2346","ZWRC_ETRANSMIT","^C^C_etransmit","ID_RB2346","ID_RB2347","ID_RB1043"},
            {"ID_DrawingUtilities", "ID_RB2418","ZWRC_DWGUTILITIES","","ID_RB2418","ID_RB2469","ID_RB1043"},
            {"ID_Dwgprops", "ID_RB2419","ZWRC_DWGPROPS","^C^C_DWGPROPS","ID_RB2419","ID_RB2420","ID_RB1043"},
            {"ID_Units", "ID_RB2421","ZWRC_UNITS","^C^C_UNITS","ID_RB2421","ID_RB2422","ID_RB1043"},
            {"ID_Audit", "ID_RB2423","ZWRC_AUDIT","^C^C_AUDIT","ID_RB2423","ID_RB2424","ID_RB1043"},
            {"ID_Purge", "ID_RB2425","ZWRC_PURGE","^C^C_PURGE","ID_RB2425","ID_RB2426","ID_RB1043"},
            {"ID_Recover", "ID_RB2427","ZWRC_RECOVER","^C^C_RECOVER","ID_RB2427","ID_RB2428","ID_RB1043"},
            {"ID_OPTIONS", "ID_RB2135","ZWRC_OPTIONS","^C^C_options","ID_RB2135","ID_RB2135","ID_RB1043"},
            {"ID_Quit", "ID_RB1745","ZWRC_QUIT","^C^C_quit","ID_RB1745","ID_RB1745","ID_RB1043"},
            {"ID_DrawingRecover", "ID_RB2512","ZWRC_DRAWINGRECOVERY","^C^C_drawingrecovery","ID_RB2512","ID_RB2513","ID_RB1043"},
            {"ID_3DOpen", "ID_RB4254","ZWRC_3DOPEN","^C^C_3dopen","ID_RB4254","ID_RB4255","ID_RB1043"}
        };
        /// <summary>
        /// Stays null unless the constructor finds a custom menu file path that has a backslash
        /// after its first character.
        /// </summary>
        private string m_strAppPath;
        string m_sMainTitle = "ZALDELIX+";
        string m_sTempTitle = "";
        public Style RibbonGroupWithDlg;
        public Style RibbonGroupDefault;
        public Style RibbonGroupSpatial;
        public Style RibbonGroupSpatialWithDlg;
        public Style RibbonContextTabStyle;
        public Style RibbonContextHeaderStyle;
        public Style RibbonContextGroupStyle;
        /// <summary>
        /// Empty until ShowCurTabID has read the current profile name; while it is empty,
        /// SaveCurTab writes nothing.
        /// </summary>
        private string m_sRegistPath = "";
        /// <summary>
        /// Field initializers run before the constructor body, so this holds whatever
        /// ZwUCHelp.G_MainTree refers to when the control is created.
        /// </summary>
        private ZwCUIMainTree mainTree = ZwUCHelp.G_MainTree;
        /// <summary>
        /// Holds the Header text of a tab rather than a separate key, and is matched
        /// case-insensitively when it is read back from the registry.
        /// </summary>
        public string sCurTabID;
        private LinearGradientBrush m_ItemMouseOverBrush;
        private LinearGradientBrush m_ItemMouseOverBorder;
        private RibbonSplitButton m_qtUndo;
        private RibbonSplitButton m_qtRedo;
        private RibbonToggleButton m_syncBtn;
        private int m_iTickCount;
        private List<RibbonToggleButton> m_toggleButtons;
        public RibbonContextualTabGroup m_RefGroup;
        private List<object> m_tilemodeButtons;
        private List<object> m_sysVarChangedButtons;
        public RibbonContextualTabGroup m_TableGroup;
        private RibbonTab m_TabTableCell;
        private RibbonTab m_TabExreference;
        private IRibbonMenu rMenu;
        private RibbonTab m_pCurTab;
        private int m_TabCount;

        public CuiRibbon() {
            m_MsgCenter = ZwWpfHelp.m_MsgCenter;
            m_ItemMouseOverBrush = new LinearGradientBrush();
            m_ItemMouseOverBorder = new LinearGradientBrush();
            // Environment.TickCount counts milliseconds since system start and wraps to a negative
            // value after about 24.9 days, so any difference taken from this value has to allow
            // for that.
            m_iTickCount = Environment.TickCount;
            this.AllowDrop = true;

            //初始化产品配置项
            InitProductExcludeItemINI();
            // When wrapperObj is null, the default classic workspace value is not copied into
            // ZwWpfHelp.
            if (wrapperObj != null)
                ZwRibbonBase.ZwWpfHelp.m_sDefaultClassicWS = wrapperObj.GetDefaultClassicWS();
            //注册异常处理器
            System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            ZwRibbonBase.ZwWpfHelp.m_ResCenter.AddResFile(wrapperObj.ReturnProgramDir() + "ZALDELIXBtn.dll");
            ZwRibbonBase.ZwWpfHelp.m_ResCenter.AddResFile(wrapperObj.ReturnLocalResDir() + "\\ZwRibbonControlRes.resources");

            LoadExtendTooltipRes();
            // Each subscription registers this control as the receiver for one message type, so
            // the control gets all of these ribbon messages from the shared center.
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_WindowSwitch);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddContextTab);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddContextLayout);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_ShowWindow);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_Wsinitialized);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddMenu);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_LockUI1);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddTextStyle);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddLayer);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddLineType);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddColor);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddLineWeight);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddVisualstyle);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddPlotStyle);

            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddUcs);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddView);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddViewport);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddMultileaderStyle);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddTableStyle);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_AddDimStyleDwg);

            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_ModelTab);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_Dwgname);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_Undo);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_Redo);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_Owner);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_ElementSelection);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_SysVarChanged);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_CommandWillStart);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_CommandEnded);
            m_MsgCenter.SubscribeMsg(this, MsgType.Ribbon_CommandCancelled);
            // The profile registry path is passed in, and the returned menu file path is cut at
            // its last backslash to get its folder: "C:\a\b.cui" gives "C:\a".
            string getcustomstring = GetCustomMenuFileString(wrapperObj.getRegistryRootKey() + "\\Profiles");

            if (!string.IsNullOrEmpty(getcustomstring))
            {
                int lastpos = getcustomstring.LastIndexOf("\\");
                // A backslash at index 0 or no backslash at all (-1) leaves m_strAppPath unset.
                if (lastpos > 0)
                    m_strAppPath = getcustomstring.Substring(0, lastpos);
            }
            // InitializeComponent must run before the Resources lookups below, because the merged
            // dictionaries are only filled in by the loaded XAML.
            InitializeComponent();

            // The styles come from the second merged dictionary. The indexer throws if there are
            // fewer than two dictionaries, and a missing key or a non-Style value leaves the field
            // null.
            this.RibbonGroupWithDlg = (this.Resources.MergedDictionaries[1])["RibbonGroupWithDlg"] as Style;
            this.RibbonGroupDefault = (this.Resources.MergedDictionaries[1])["RibbonGroupDefault"] as Style;
            this.RibbonGroupSpatial = (this.Resources.MergedDictionaries[1])["RibbonGroupStyleSpatial"] as Style;
            this.RibbonGroupSpatialWithDlg = (this.Resources.MergedDictionaries[1])["RibbonGroupStyleSpatialWithDlg"] as Style;

            this.RibbonContextTabStyle = (this.Resources.MergedDictionaries[1])["ContextualTabStyle"] as Style;
            this.RibbonContextHeaderStyle = (this.Resources.MergedDictionaries[1])["StyleConTabHeader"] as Style;
            this.RibbonContextGroupStyle = (this.Resources.MergedDictionaries[1])["RibbonGroupContextual"] as Style;
            // m_bIsRibbon is set before the menu, contextual-group and file loaders run, so those
            // calls already see the application mode.
            m_bIsRibbon = wrapperObj.isRibbonApp();
            this.InitApplicationMenu();
            this.InitContextGroup();
            this.LoadCuiFile();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(CuiRibbon_MouseLeftButtonDown);
            this.MouseRightButtonDown += new MouseButtonEventHandler(CuiRibbon_MouseRightButtonDown);
            this.MouseDoubleClick += new MouseButtonEventHandler(CuiRibbon_MouseDoubleClick);
            this.Ribbon.ApplicationMenu.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ApplicationMenu_PreviewMouseLeftButtonUp);
            this.Ribbon.SelectionChanged += new SelectionChangedEventHandler(Ribbon_SelectionChanged);
            // Context menus are attached to the ribbon, the quick access toolbar, each toolbar
            // item and the application menu.
            this.SetElementContextMenu(this.Ribbon);
            this.SetElementContextMenu(this.Ribbon.QuickAccessToolBar);
            if (this.Ribbon.QuickAccessToolBar != null)
            {
                // Each toolbar item is cast to FrameworkElement, so an item of any other type
                // would throw InvalidCastException here.
                foreach (FrameworkElement fe in this.Ribbon.QuickAccessToolBar.Items)
                {
                    SetElementContextMenu(fe);
                }
            }
            this.SetElementContextMenu(this.Ribbon.ApplicationMenu);
            // The static cuiRibbon reference is set before the window-switch message goes out,
            // along with the ribbon's classic flag.
            cuiRibbon = this;
            m_MsgCenter.SendMessage(null, null, ZwRibbonBase.MsgType.Ribbon_WindowSwitch, Ribbon.ZwIsClassic, null);
            // These helper objects are created only after every subscription, the handler wiring
            // and the window-switch message are done.
            DocNet = new ZwDocNet();
            LayerNet = new ZwLayerNet();
            tblStyleNet = new zwTableStyleNet();
            MLStyleNet = new ZwMleaderStyleNet();
            UcsNet = new ZwUCSNet();
            ViewNet = new ZwViewNet();
            ViewportNet = new ZwViewportNet();
            VisStyleNet = new ZwVisualStyleNet();
            LineWeightNet = new ZwLineWeightNet();
            FontSizeNet = new ZwFontSizeNet();
            TextStyleNet = new ZwTextStyleNet();
            DimStyleNet = new ZwDimStyleNet();
            ColorNet = new ZwColorNet();
            LineTypeNet = new ZwLineTypeNet();
            RedoUndoNet = new ZwRedoUndoNet();
            CircleSideNet = new ZwCirclSideNet();
            InitBackground();
            CustomizationAppIcon();
            // Runs last so that GetTabs can find the tabs already created by LoadCuiFile.
            ShowCurTabID();
        }

        private void Ribbon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only tab selections are recorded, so sCurTabID keeps the last tab header even when
            // some other item is selected.
            if (this.Ribbon.SelectedItem != null && this.Ribbon.SelectedItem is RibbonTab)
            {
                sCurTabID = (this.Ribbon.SelectedItem as RibbonTab).Header.ToString();
            }
        }

        ~CuiRibbon()
        {
            // Saves the last selected tab when the control is finalized. This runs on the
            // finalizer thread, and it writes nothing unless ShowCurTabID earlier set
            // m_sRegistPath.
            SaveCurTab();
            wrapperObj = null;
            GC.Collect();
        }

        private void SaveCurTab()
        {
            if (string.IsNullOrEmpty(m_sRegistPath))
                return;
            try
            {
                // OpenSubKey returns null for a missing key, so SetValue would throw a
                // NullReferenceException. That exception, or the one for a null sCurTabID, is
                // swallowed and nothing is saved.
                Microsoft.Win32.RegistryKey softWareKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey key = softWareKey.OpenSubKey(m_sRegistPath, true);
                key.SetValue("RibbonCurrentTabID", sCurTabID);
                key.Close();
            }
            catch (System.Exception) { }
        }


        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Escape closes the application menu and, when a split button has keyboard focus, that
            // button's drop-down as well.
            if (e.Key == Key.Escape)
            {
                this.Ribbon.ApplicationMenu.IsDropDownOpen = false;
                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is RibbonSplitButton)
                    (Keyboard.FocusedElement as RibbonSplitButton).IsDropDownOpen = false;

            }

        }

        private void ShowCurTabID()
        {
            // The default value of the Profiles key names the current profile, and the tab is
            // stored under Profiles\<name>\Config. For example, a root of "R" with profile "P"
            // gives "R\Profiles\P\Config".
            string sRegistCuiRoot = wrapperObj.getRegistryRootKey() + "\\Profiles";
            try
            {
                List<RibbonTab> tabList = GetTabs(this.Ribbon);
                // With no tabs there is nothing to select, and m_sRegistPath stays empty, so
                // SaveCurTab will also do nothing.
                if (0 >= tabList.Count)
                    return;
                Microsoft.Win32.RegistryKey softWareKey = Microsoft.Win32.Registry.CurrentUser;
                Microsoft.Win32.RegistryKey keyCuiRoot = softWareKey.OpenSubKey(sRegistCuiRoot);
                string sName = keyCuiRoot.GetValue("") as string;
                m_sRegistPath = sRegistCuiRoot + "\\" + sName + "\\Config";
                Microsoft.Win32.RegistryKey key = softWareKey.OpenSubKey(m_sRegistPath, true);
                string sRibbonTabID = "";
                try
                {
                    // If the value is missing, GetValue returns null and ToString throws, which
                    // sends control to the catch. The catch seeds the value with the current
                    // header, or the first tab's header when none is recorded yet.
                    sRibbonTabID = key.GetValue("RibbonCurrentTabID").ToString();
                }
                catch (System.Exception)
                {
                    if (string.IsNullOrEmpty(sCurTabID))
                    {
                        sCurTabID = tabList[0].Header.ToString();
                    }
                    key.SetValue("RibbonCurrentTabID", sCurTabID);
                }
                key.Close();
                keyCuiRoot.Close();
                // An empty saved ID falls back to the first tab's header. Only sCurTabID changes
                // in that case; the tab itself is not selected here.
                if (string.IsNullOrEmpty(sRibbonTabID))
                {
                    sCurTabID = tabList[0].Header.ToString();
                }
                else
                {
                    // The match ignores case, so a saved "home" selects a tab whose header reads
                    // "Home". If no tab matches, sCurTabID is reset to the first tab's header.
                    RibbonTab tab = tabList.Find(s => string.Compare(s.Header.ToString(), sRibbonTabID, true) == 0);
                    if (tab != null)
                    {
                        tab.IsSelected = true;
                    }
                    else
                        sCurTabID = tabList[0].Header.ToString();
                }

            }

            catch (System.Exception) { }
        }

        /// <summary>
        /// modify the application icon by configuration 
        /// </summary>
        private void CustomizationAppIcon()
        {

            string sICONFilePath = wrapperObj.getCustomResFileName();
            if (!string.IsNullOrEmpty(sICONFilePath))
            {
                try
                {
                    // The custom resource file is added to the shared resource center before the
                    // logo lookup, because the lookup reads from that center.
                    ZwWpfHelp.m_ResCenter.AddResFile(sICONFilePath);
 
                    System.Windows.Media.ImageSource custom = ZwWpfHelp.m_ResCenter.GetResource("IDI_ZALDELIX_OEM_RIBBON_APPMENU_LOGO",
                   EnumResourceType.ResourceType_ImageSource, new System.Drawing.Size(48, 48)) as System.Windows.Media.ImageSource;
 
                    // If the logo image is not found, or any step here throws, the default
                    // application menu image stays in place.
                    if (custom != null)
                        this.Ribbon.ApplicationMenu.SmallImageSource = custom;
                }
                catch (System.Exception)
                {

                }

            }
        }
    }
}
