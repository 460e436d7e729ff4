/*
 * A customize-UI window in which three trees drive the detail panes: the main tree, the command
 * list and the workspace contents tree. Each tree's selection-change event decides which panes are
 * shown and calls SetData on them with the selected data. Through the shared message center the
 * window learns of profile changes, which enable Apply and clear bSaved, of focus changes, which
 * feed the property pane, and of status text. OK and Cancel raise CuiWindowEndEvent with true or
 * false, and OK and Apply request a save by message. SetCUIMainTree must run before Refresh and
 * CurrentFile, and UnInit undoes the subscriptions made in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZwRibbonBase;
using WinForms = System.Windows.Forms;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for CUIMainWnd.xaml
    /// </summary>
    public partial class CuiMainWnd : UserControl, ZwRibbonBase.ICUI, ZwRibbonBase.IZwWpfMsg
    {
        //窗口结束处理事件，如果是true则表示按确定按钮结束，如果是false则表示按取消按钮结束
        public delegate void CuiWindowEndHandle(object sender, ZwWpfEventArgs e);
        /// <summary>
        /// Raised with a true result by OK and a false result by Cancel; both handlers check for
        /// null first, so having no subscriber is allowed.
        /// </summary>
        public event CuiWindowEndHandle CuiWindowEndEvent;

        public ZwRibbonBase.ICUIFile CurrentFile
        {
            get
            {
                // The as cast is unchecked, so if SetCUIMainTree has not stored a ZwCUIMainTree,
                // the next line throws a NullReferenceException.
                ZwCUIMainTree pMainTree = m_pMainTree as ZwCUIMainTree;
                return pMainTree.MainCuiFile;
            }
        }

        // 关闭自定义UI的时候提醒用户是否保存
        public bool m_bModified = false;
        /// <summary>
        /// Set false when ID_MSG_CUIProfileChanged arrives, and set true again by OK, Cancel and
        /// Apply; within this class m_bModified is only ever set to true.
        /// </summary>
        public bool bSaved = true;

        /// <summary>
        /// The tree model given to SetCUIMainTree; CurrentFile, Refresh and BtnTrans_Click cast it
        /// to ZwCUIMainTree to reach the main file.
        /// </summary>
        private ZwRibbonBase.ICUIMainTree m_pMainTree;
        /// <summary>
        /// The shared message center, read from ZwWpfHelp when the control is built; every
        /// subscription and message of this window goes through it.
        /// </summary>
        private CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;

        public CuiMainWnd()
        {
            InitializeComponent();

            GetControlRes();

            // Each pane gets a reference back to this window before any selection event can reach
            // it.
            ID_MainTree.parentUC = this;
            ID_Command.parentUC = this;
            info.parentUC = this;
            group.parentUC = this;
            property.parentUC = this;
            WSTree.parentUC = this;
            TowlineProperty.parentUC = this;
            img.parentUC = this;

            // Selections in these three trees are what switch the detail panes in this class.
            ID_MainTree.SelectedNodeChangeEvent += new UCMenuTree.SelectedNodeChangeHandle(ID_MainTree_SelectedNodeChangeEvent);
            ID_Command.SelectedNodeChangeEvent += new UCCommand.SelectedNodeChangeHandle(ID_Command_SelectedNodeChangeEvent);
            WSTree.SelectedNodeChangeEvent += new UCWSMenuTree.SelectedNodeChangeHandle(WSTree_SelectedNodeChangeEvent);

            ID_MainTree.Focus();
            this.Focus();

            // Apply stays disabled until a profile change message arrives, so its enabled state
            // marks edits that have not been saved.
            BtnApply.IsEnabled = false;

            // Each subscription here is matched in UnInit; without that call the center keeps this
            // control as a subscriber.
            m_MsgCenter.SubscribeMsg(this, MsgType.ID_MSG_CUIProfileChanged);
            m_MsgCenter.SubscribeMsg(this, MsgType.ID_MSG_Focus_NaviBar_AllowChanged);

            m_MsgCenter.SubscribeMsg(this, MsgType.ID_MSG_NotifyText);

            BtnOK.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3555",EnumResourceType.RES_LANGUAGE).ToString();
            BtnCancel.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3556", EnumResourceType.RES_LANGUAGE).ToString();
            BtnApply.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3557", EnumResourceType.RES_LANGUAGE).ToString();
            BtnHelp.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3736", EnumResourceType.RES_LANGUAGE).ToString();

            BtnApply.Click += new RoutedEventHandler(BtnApply_Click);
            BtnOK.Click+=new RoutedEventHandler(BtnOK_Click);
            BtnCancel.Click+=new RoutedEventHandler(BtnCancel_Click);
            BtnHelp.Click += new RoutedEventHandler(BtnHelp_Click);
        }

        /// <summary>
        /// Only clicks whose routed source is the control itself pull focus here; clicks inside
        /// child panes leave focus where they land.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.Source.Equals(this))
            {
                this.Focus();
            }
        }

        /// <summary>
        /// The owner must call this when the window closes; it removes the message subscriptions
        /// and asks each pane to clean up.
        /// </summary>
        public void UnInit()
        {
            m_MsgCenter.UnSubscribeMsg(this, MsgType.ID_MSG_CUIProfileChanged);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.ID_MSG_Focus_NaviBar_AllowChanged);

            m_MsgCenter.UnSubscribeMsg(this, MsgType.ID_MSG_NotifyText);

            ID_MainTree.UnInit();
            ID_Command.UnInit();
            group.UnInit();
            property.UnInit();
            TowlineProperty.UnInit();
            
            WSTree.UnInit();

            ID_MainTree.UnInit();
            ID_Command.UnInit();

            img.UnInit();

            info.UnInit();

            m_MsgCenter.UnSubscribeMsg(MsgType.ID_MSG_CreateZwMSWpfControl);
        }

        #region 辅助方法
        /// <summary>
        /// Cancel reports false to the owner and still sets bSaved to true without sending a save
        /// message.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            bool bResult = false;
            ZwWpfEventArgs evtArgs = new ZwWpfEventArgs(bResult);
            if (CuiWindowEndEvent != null)
            {
                CuiWindowEndEvent(this, evtArgs);
            }
            bSaved = true;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // OK saves only while Apply is enabled, that is, after a profile change has arrived
            // since the last save; otherwise it just reports true.
            if (BtnApply.IsEnabled)
                m_MsgCenter.SendMessage(null, null, MsgType.ID_MSG_CUIProfileSave, null, null);
            bool bResult = true;
            ZwWpfEventArgs evtArgs = new ZwWpfEventArgs(bResult);
            if (CuiWindowEndEvent != null)
            {
                CuiWindowEndEvent(this, evtArgs);
            }
            bSaved = true;
        }

        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            // Apply sends the save request and then disables itself until the next
            // ID_MSG_CUIProfileChanged.
            m_MsgCenter.SendMessage(null, null, MsgType.ID_MSG_CUIProfileSave, null, null);
            BtnApply.IsEnabled = false;

            bSaved = true;
        }

        private void BtnHelp_Click(object sender, RoutedEventArgs e)
        {
            ZwNetBase.InvokeHelp();
        }

        private void ID_Command_SelectedNodeChangeEvent(object sender, ZwWpfEventArgs e)
        {
            // A null selection leaves every pane as it was.
            if (e.Data == null)
            {
                return;
            }
            // Data must be a ZwMenuMacro; if it is anything else, element is null and the next
            // line throws.
            var element = e.Data as ZwMenuMacro;          
            // The type is compared without regard to case, so "customcontrol" also matches; such
            // macros get an empty property grid and no image pane.
            if (string.Compare(element.Macro.type, "CustomControl", true) == 0)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                img.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;
                // Both the children and the row definitions are cleared so that no rows from the
                // previous selection remain.
                property.grid.Children.Clear();
                property.grid.RowDefinitions.Clear();
                return;
            }
            else
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;

                // Any other macro is shown in the property pane, and the image pane is bound to
                // the command list's group before Init rebuilds it.
                property.SetData(element);
                
                img.Visibility = Visibility.Visible;
                img.CommandsGroup = ID_Command.CommandsGroup;
                img.Init();
            }
        }

        /// <summary>
        /// The branches are tested in order and the first match wins, so the QAT-element test runs
        /// before the panel test and the string test runs after the tab test.
        /// </summary>
        private void ID_MainTree_SelectedNodeChangeEvent(object sender, ZwWpfEventArgs e)
        {
            if (e.Data == null)
            {
                return;
            }

            // Data must be a ZwTreeViewItem; parentItem below is the parent's header, used to
            // recognise children of quick access toolbar items.
            ZwTreeViewItem item = e.Data as ZwTreeViewItem;
            ZwTreeViewItem parent = item.Parent as ZwTreeViewItem;

            object parentItem = null;
            if (parent != null)
            {
                parentItem = parent.Header;
            }

            object header = item.Header;
            // Filled only when the panel branch's condition is evaluated and the header itself is
            // not a panel, as a side effect of calling dataIsBeInPanel.
            object parentPanel = null;
            // A node without a tree-item parent is a root node, and only root nodes (and the roots
            // of partial files, whose Tag is their file) use the TowlineProperty pane with the
            // item's Tag.
            if (parent == null || item.Tag is ICUIFile)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Hidden;
                img.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Visible;
                TowlineProperty.SetData(item.Tag);
                WSTree.Visibility = Visibility.Hidden;
            }
            else if (header is ZwRibbonElement && parentItem is ZwQuickAccessToolbarStandardItem2)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;

                property.SetData(header);

                img.Visibility = Visibility.Visible;
                img.CommandsGroup = ID_Command.CommandsGroup;
                img.Init();
                TowlineProperty.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
                
            }
            else if (header is ZwRibbonPanelSource ||(parentPanel = dataIsBeInPanel(item)) is ZwRibbonPanelSource)
            {
                info.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Visible;
                property.Visibility = Visibility.Visible;
                img.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
                // When the header is itself a panel, the short-circuit leaves parentPanel null and
                // both panes get the header; for a button nested two levels under a panel,
                // property shows the button and group shows that panel.
                if (parentPanel == null)
                {
                    property.SetData(header);
                    group.SetData(header);
                }
                else
                {
                    property.SetData(header);
                    group.SetData(parentPanel);
                }
            }
            else if (header is ZwQuickAccessToolbarStandardItem || header is ZwQuickAccessToolbar
                || parentItem is ZwQuickAccessToolbar)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;

                property.SetData(header);

                // Only ZwQuickAccessToolbarStandardItem2 headers rebuild the image pane; for the
                // other QAT headers this branch does not touch img's visibility, so it keeps its
                // previous state.
                if (header is ZwQuickAccessToolbarStandardItem2)
                {
                    img.Visibility = Visibility.Visible;
                    img.CommandsGroup = ID_Command.CommandsGroup;
                    img.Init();
                }
                TowlineProperty.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
            }
            else if (header is ZwRibbonTabSource)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                img.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;

                property.SetData(header);
                WSTree.Visibility = Visibility.Hidden;
            }
            else if (header is string)
            {
                // A plain string header, such as a caption node, shows only the info pane.
                info.Visibility = Visibility.Visible;
                group.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Hidden;
                img.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
            }
            else if (header is ZwWorkSpaceInfo)
            {
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Hidden;
                property.Visibility = Visibility.Visible;
                img.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                property.SetData(header);

                WSTree.Visibility = Visibility.Visible;
                // Finds the first workspace whose UID matches wsInfo.UID without regard to case
                // and loads it into WSTree; with no tree model, WSTree is shown with its earlier
                // content.
                if (m_pMainTree != null)
                {
                    ZwWorkSpaceInfo wsInfo = header as ZwWorkSpaceInfo;
                    foreach (ICUIWorkSpace iws in m_pMainTree.GetWS())
                    {
                        ZwCUIWorkSpace pws = iws as ZwCUIWorkSpace;
                        if (pws != null && 0 == string.Compare(wsInfo.UID, pws.m_WSInfo.UID, true))
                        {
                            Refresh(iws);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Any other header shows group and property without passing new data, so both keep
                // whatever they last displayed.
                info.Visibility = Visibility.Hidden;
                group.Visibility = Visibility.Visible;
                property.Visibility = Visibility.Visible;
                img.Visibility = Visibility.Hidden;
                TowlineProperty.Visibility = Visibility.Hidden;
                WSTree.Visibility = Visibility.Hidden;
            }
        }

        private void WSTree_SelectedNodeChangeEvent(object sender, ZwWpfEventArgs e)
        {
            // A node of the workspace contents tree shows its fields as a workspace focus does.
            ZwTreeViewItem item = e.Data as ZwTreeViewItem;
            if (item != null)
            {
                // Calls OnMessage directly rather than sending through the message center, so this
                // call reaches only this window's property pane.
                OnMessage(MsgType.ID_MSG_Focus_NaviBar_AllowChanged, item.Header, null);
            }
        }

        /// <summary>
        /// The Transfer toggle switches the file tree to trans mode (New, Open, Save and Save As
        /// of a file on its own, starting with the main file) and back to the customize view.
        /// </summary>
        private void BtnTrans_Click(object sender, RoutedEventArgs e)
        {
            ZwCUIMainTree pMainTree = m_pMainTree as ZwCUIMainTree;
            if (pMainTree == null)
            {
                return;
            }
            ID_MainTree.MainCuiFile = pMainTree.MainCuiFile;
            // IsChecked is a nullable bool; comparing with true treats the indeterminate state as
            // off.
            ID_MainTree.BeInTrans = BtnTrans.IsChecked == true;
            if (ID_MainTree.BeInTrans)
            {
                ID_MainTree.Refresh(pMainTree.MainCuiFile);
            }
            else
            {
                ID_MainTree.Refresh();
            }
        }

        /// <summary>
        /// Walks up the tree through Parent recursively and returns the header of the nearest
        /// ancestor that is a ZwRibbonPanelSource; the item's own header is not tested, and it
        /// returns null at a root or at an ancestor with a null header.
        /// </summary>
        private object dataIsBeInPanel(ZwTreeViewItem item)
        {
            ZwTreeViewItem parent = item.Parent as ZwTreeViewItem;
            if (parent == null || parent.Header == null)
            {
                return null;
            }
            if (parent.Header is ZwRibbonPanelSource)
            {
                return parent.Header as ZwRibbonPanelSource;
            }
            return dataIsBeInPanel(parent);
        }

        private void GetControlRes()
        {
            TabItemCustom.Header = ZwUCHelp.GetResource("ID_RB3001", EnumResourceType.RES_LANGUAGE);
        }
        #endregion

        #region 接口实现
        /// <summary>
        /// Only the argument's null check matters; the tree passed on is the m_pMainTree field,
        /// which is the same object when called from Refresh().
        /// </summary>
        private void Refresh(ICUIMainTree pMainTree)
        {
            if (pMainTree == null)
            {
                return;
            }
            ID_MainTree.SetCUIMainTree(m_pMainTree);
            ID_MainTree.Refresh();
        }

        /// <summary>
        /// The tree must be a ZwCUIMainTree, because the next line casts it unchecked to give the
        /// command list the main file.
        /// </summary>
        public void SetCUIMainTree(ZwRibbonBase.ICUIMainTree pMainTree)
        {
            m_pMainTree = pMainTree;
            ID_Command.SetCUIFiles((m_pMainTree as ZwCUIMainTree).MainCuiFile);
        }

        /// <summary>
        /// Reloads the main tree and then points the image pane at the main file; SetCUIMainTree
        /// must have run first, or the cast on the following line throws.
        /// </summary>
        public void Refresh()
        {
            Refresh(m_pMainTree);

            img.CUIFile = (m_pMainTree as ZwCUIMainTree).MainCuiFile;
        }

        /// <summary>
        /// Loads one workspace into the workspace contents tree; a null workspace is ignored.
        /// </summary>
        public void Refresh(ICUIWorkSpace pWS)
        {
            if (pWS == null)
            {
                return;
            }
            WSTree.SetCUIMainTree(m_pMainTree);
            WSTree.Refresh(pWS);
        }

        /// <summary>
        /// SendMessage and PostMessage pass straight through to the shared center to fulfil
        /// IZwWpfMsg.
        /// </summary>
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            switch (nId)
            {
                case MsgType.ID_MSG_CUIProfileChanged:
                    BtnApply.IsEnabled = true;

                    bSaved = false;

                    m_bModified = true;
                    break;
                case MsgType.ID_MSG_Focus_NaviBar_AllowChanged:
                    object data = null;
                    // A ZwCUIWorkSpace is unwrapped to its ZwWorkSpaceInfo, so the property pane
                    // receives the same type that a workspace node of the main tree gives it; any
                    // other value, null included, is passed on as it is.
                    if (wParam != null && wParam is ZwCUIWorkSpace)
                    {
                        data = (wParam as ZwCUIWorkSpace).m_WSInfo;
                    }
                    else
                    {
                        data = wParam;
                    }
                    property.SetData(data);
                    break;
                case MsgType.ID_MSG_NotifyText:
                    // Null text is ignored and the current status text stays; return and break
                    // have the same effect here.
                    if (wParam == null)
                    {
                        return;
                    }
                    XInfo.Text = wParam.ToString();
                    break;
            }

        }
        #endregion
    }
}
