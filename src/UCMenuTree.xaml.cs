/*
 * Shows CUI menu data in the TrMenus tree view and lets the user pick, load, create and save files
 * through the CmbCuiFile combo box, in a normal mode or in the trans mode set by BeInTrans. Each
 * combo entry is a CuiFileInfoCls whose nIndex picks the branch of the SelectionChanged handler
 * attached for the mode, so assigning SelectedIndex in code runs the same path as a user pick.
 * Tree rebuilds mostly UnInit and clear the old items, then Init a new ZwTreeViewItem on a
 * ZwRootNode and pass its sub nodes to AddNode. Four message types are subscribed in the
 * constructor, handled in OnMessage and released in UnInit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using ZwRibbonBase;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// UCMenuTree.xaml 的交互逻辑
    /// </summary>
    public partial class UCMenuTree : ZwUCBase, ICUI, IZwWpfMsg
    {
        /// <summary>
        /// Holds the last value given to SelectedNode; the node-name-changed message reads it back
        /// to find the TextBlock to refresh, and acts only when it is a ZwTreeViewItem.
        /// </summary>
        private object m_ObjNode  = null;
        public object SelectedNode
        {
            get 
            {
                return m_ObjNode;
            }
            // Each assignment stores the value and raises SelectedNodeChangeEvent with it wrapped
            // in ZwWpfEventArgs, even when the value is null or unchanged; OnMessage assigns it on
            // every selected-node-change message.
            set
            {
                m_ObjNode = value;
                ZwWpfEventArgs e = new ZwWpfEventArgs(value);
                if (SelectedNodeChangeEvent != null)
                {
                    this.SelectedNodeChangeEvent(this, e);
                }
            }
        }

        /// <summary>
        /// Starts false, matching the constructor, which attaches the normal-mode combo handler
        /// CmbCuiFile_SelectionChanged.
        /// </summary>
        private bool m_bInTrans = false;
        public bool BeInTrans
        {
            get 
            {
                return m_bInTrans;
            }
            set
            {
                m_bInTrans = value;
                // Trans mode shows the new, open and save-as buttons and hides the normal open,
                // save and image buttons, then swaps the combo's SelectionChanged handler so
                // nIndex values are read with the trans meanings.
                if (m_bInTrans)
                {
                    btnNew_Trans.Visibility = System.Windows.Visibility.Visible;
                    btnOpen_Trans.Visibility = System.Windows.Visibility.Visible;
                    btnSave_Trans.Visibility = System.Windows.Visibility.Visible;
                    btnOpen.Visibility = System.Windows.Visibility.Collapsed;
                    btnSave.Visibility = System.Windows.Visibility.Collapsed;
                    btnImgManage.Visibility = System.Windows.Visibility.Collapsed;
                    // Removing a handler that is not attached does nothing, so the first switch to
                    // trans drops the handler the constructor added and leaves the trans handler
                    // in its place.
                    CmbCuiFile.SelectionChanged -= new SelectionChangedEventHandler(CmbCuiFile_SelectionChanged);
                    CmbCuiFile.SelectionChanged += new SelectionChangedEventHandler(CmbCuiFileTrans_SelectionChanged);
                }
                else
                {
                    btnNew_Trans.Visibility = System.Windows.Visibility.Collapsed;
                    btnOpen_Trans.Visibility = System.Windows.Visibility.Collapsed;
                    btnSave_Trans.Visibility = System.Windows.Visibility.Collapsed;
                    btnOpen.Visibility = System.Windows.Visibility.Visible;
                    btnSave.Visibility = System.Windows.Visibility.Visible;
                    btnImgManage.Visibility = System.Windows.Visibility.Visible;
                    CmbCuiFile.SelectionChanged -= new SelectionChangedEventHandler(CmbCuiFileTrans_SelectionChanged);
                    CmbCuiFile.SelectionChanged += new SelectionChangedEventHandler(CmbCuiFile_SelectionChanged);
                }
            }
        }

        public delegate void SelectedNodeChangeHandle(object sender, ZwWpfEventArgs e);
        /// <summary>
        /// Raised from the SelectedNode setter on each assignment, with this control as sender.
        /// </summary>
        public event SelectedNodeChangeHandle SelectedNodeChangeEvent;

        /// <summary>
        /// File shown in trans mode; SetFile and SetNewFile replace it and both save paths read it.
        /// Refresh(ICUIFile) shows a file without changing it.
        /// </summary>
        private ICUIFile m_pCurOpenFile = null;
        public ICUIFile CurOpenFile
        {
            get
            {
                return m_pCurOpenFile;
            }
            set
            {
                m_pCurOpenFile = value;
            }
        }

        /// <summary>
        /// File the trans combo's nIndex 0 entry shows; when it is null, InitCmbCuiFile2 leaves
        /// that entry out and selects the last entry instead.
        /// </summary>
        public ICUIFile MainCuiFile { get; set; }

        /// <summary>
        /// Main tree used in normal mode, set through MainTree or SetCUIMainTree; InitCmbCuiFile,
        /// FileHasOpend and the normal-mode Refresh overloads cast it to ZwCUIMainTree.
        /// </summary>
        private ICUIMainTree m_pMainTree = null;
        public ICUIMainTree MainTree
        {
            get
            {
                return m_pMainTree;
            }
            set
            {
                m_pMainTree = value;
            }
        }

        /// <summary>
        /// Taken from ZwWpfHelp when the control is built, so the same center is used to subscribe
        /// in the constructor and to unsubscribe in UnInit.
        /// </summary>
        private CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        public UCMenuTree()
        {
            this.InitializeComponent();
            // Each subscription here has a matching UnSubscribeMsg in UnInit, and OnMessage has a
            // branch for each of the four types.
            m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE);
            m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_LOAD_CUI_FILE);
            m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_FILE_MODIFILE);
            m_MsgCenter.SubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_WPF_NODE_NAME_CHANGED);


            // Icons and tooltips are fetched by key from the shared resource center; images are
            // requested at 16 by 16.
            imgOpen.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_OPEN", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;
            imgSave.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_SAVE", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;
            imgManage.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_IMAGE", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;
            btnOpen.Click += new RoutedEventHandler(btnOpen_Click);
            btnSave.Click += new RoutedEventHandler(btnSave_Click);
            btnOpen.ToolTip = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3534", EnumResourceType.RT_STRING).ToString();
            btnSave.ToolTip = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3598", EnumResourceType.RT_STRING).ToString();
            btnImgManage.ToolTip = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3599", EnumResourceType.RT_STRING).ToString();

            // Save starts disabled; the file-modified message enables it and btnSave_Click
            // disables it again after sending the save message.
            btnSave.IsEnabled = false;

            imgOpen_Trans.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_OPEN", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;
            imgSave_Trans.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_SAVE", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;
            imgNew_Trans.Source = ZwWpfHelp.m_ResCenter.GetResource("ZWRC_NEW", EnumResourceType.RT_BITMAP, new System.Drawing.Size(16, 16)) as ImageSource;

            BtnCustomFileConfig.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3002", EnumResourceType.RT_STRING).ToString();
            BtnCustomFileConfig.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            // The normal-mode handler is attached here; BeInTrans swaps it for the trans handler
            // and back.
            CmbCuiFile.SelectionChanged += new SelectionChangedEventHandler(CmbCuiFile_SelectionChanged);
            btnOpen_Trans.Click += new RoutedEventHandler(btnOpen_Trans_Click);
            btnNew_Trans.Click += new RoutedEventHandler(btnNew_Trans_Click);
            btnSave_Trans.Click += new RoutedEventHandler(btnSave_Trans_Click);
        }

        /// <summary>
        /// Nothing happens when no file is current. A file whose m_bIsTempFile flag is set goes
        /// through the save-as dialog; any other file calls Save with an empty name.
        /// </summary>
        private void btnSave_Trans_Click(object sender, RoutedEventArgs e)
        {
            if (null == m_pCurOpenFile) 
            {
                return;
            }
            if ((this.m_pCurOpenFile as ZwCadCUIFile).m_bIsTempFile) 
            {
                this.SaveAsFile();
            }
            else
            {
                (this.m_pCurOpenFile as ZwCadCUIFile).Save(string.Empty);
            }
        }

        /// <summary>
        /// Same steps as the trans combo's nIndex 1 branch. With MainCuiFile set, position 4 is the
        /// nIndex 4 entry SetNewFile has already selected, so the assignment raises no
        /// SelectionChanged.
        /// </summary>
        private void btnNew_Trans_Click(object sender, RoutedEventArgs e)
        {
            this.SetNewFile();
            CmbCuiFile.SelectedIndex = 4;
            this.AddOtherFileIngoCmb();
        }

        private void btnOpen_Trans_Click(object sender, RoutedEventArgs e)
        {
            // Also reached from the trans combo's nIndex 2 entry.
            this.OpenFile();
        }

        /// <summary>
        /// Ends the four subscriptions made in the constructor and releases the top-level tree
        /// items and the tree; call it when the control is no longer used.
        /// </summary>
        public void UnInit()
        {
            m_MsgCenter.UnSubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE);
            m_MsgCenter.UnSubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_LOAD_CUI_FILE);
            m_MsgCenter.UnSubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_FILE_MODIFILE);
            m_MsgCenter.UnSubscribeMsg(this, (MsgType)MsgDefine2.WPF_MSG_DEF_WPF_NODE_NAME_CHANGED);

            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.UnInit();
        }

        /// <summary>
        /// Broadcasts the save-used-files message with no target or arguments, disables Save until
        /// the next file-modified message, and sets bSaved on the enclosing CuiMainWnd when
        /// FindVisualParent finds one.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.SendMessage(null, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SAVE_USED_FILES, null, null);
            btnSave.IsEnabled = false;
            CuiMainWnd mainWnd = ZwWpfHelp.FindVisualParent<CuiMainWnd>(this);
            if (null != mainWnd)
            {
                mainWnd.bSaved = true;
            }
        }
        /// <summary>
        /// In normal mode, selects the nIndex 3 entry so CmbCuiFile_SelectionChanged shows the open
        /// dialog. Assigning the index that is already selected raises no SelectionChanged, so this
        /// has an effect only when another entry is selected.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (!m_bInTrans)
            {
                // i counts positions up to the first nIndex 3 entry; with the list from
                // InitCmbCuiFile (nIndex 0, 1, 3) it ends at 2. If no entry has nIndex 3 it ends
                // on the last position, and on an empty list it stays -1.
                int i = -1;
                foreach (CuiFileInfoCls file in CmbCuiFile.Items)
                {
                    i++;
                    if (file.nIndex == 3)
                    {
                        break;
                    }
                }
                // The i > 0 test skips both the empty list (-1) and position 0.
                if (i > 0)
                {
                    CmbCuiFile.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Loads a .cuix chosen by the user as a partial file of the global main tree, shows it
        /// with SetFile and adds a combo entry for it; the trans-mode open button and nIndex 2
        /// entry call it.
        /// </summary>
        private void OpenFile()
        {
            using (System.Windows.Forms.OpenFileDialog ofDlg = new System.Windows.Forms.OpenFileDialog())
            {
                ofDlg.Filter = "CUI Files (*.cuix)|*.cuix";
                ofDlg.DefaultExt = "cuix";
                ofDlg.AutoUpgradeEnabled = true;
                ofDlg.Multiselect = false;
                ofDlg.AddExtension = true;
                if (ofDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string sFile = System.IO.Path.GetFileNameWithoutExtension(ofDlg.FileName);
                    // Only the file name without folder or extension is compared,
                    // case-insensitively, with the main, enterprise and partial files already
                    // loaded; a match shows a notice and stops before anything is loaded.
                    if (FileHasOpend(sFile))
                    {
                        string sInfor = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3781", EnumResourceType.RT_STRING).ToString();
                        MessageBox.Show(sInfor);
                        return;
                    }
                    ZwCadCUIFile partCuiFile = null;
                    // The file is added through ZwUCHelp.G_MainTree and fetched back by its path;
                    // if either step fails, the tree and combo stay as they were.
                    if (ZwUCHelp.G_MainTree.AddPartFile(ofDlg.FileName))
                    {
                        partCuiFile = ZwUCHelp.G_MainTree.FindFile(ofDlg.FileName) as ZwCadCUIFile;
                    }
                    if (null == partCuiFile)
                    {
                        return;
                    }
                    SetFile(partCuiFile);
                    // Finds the first nIndex 1 entry. With the full trans list (nIndex 0 to 4)
                    // that is position 1, so the new entry lands right after the main-file entry;
                    // without MainCuiFile it is 0. If no entry has nIndex 1, the loop ends on the
                    // last position.
                    int i = -1;
                    foreach (CuiFileInfoCls file in CmbCuiFile.Items)
                    {
                        i++;
                        if (file.nIndex == 1)
                        {
                            break;
                        }
                    }
                    {
                        // nIndex 10 falls to the default branch of the trans handler, which shows
                        // the entry's own file.
                        CuiFileInfoCls info = new CuiFileInfoCls(10, partCuiFile.MenuFileName, partCuiFile);
                        CmbCuiFile.Items.Insert(i, info);
                        // Selecting the inserted entry raises SelectionChanged; in trans mode the
                        // default branch calls SetFile again with the same file and sends a
                        // refresh message.
                        CmbCuiFile.SelectedIndex = i;
                        this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current file to a path chosen in a save dialog, then loads that path back as
        /// a partial file and lists it the same way OpenFile does. The menu name and temp flag are
        /// read through a cast to ZwCadCUIFile.
        /// </summary>
        private void SaveAsFile() 
        {
            if (null == m_pCurOpenFile)//当前保存的文件已经删除，不需要其他处理
            {
                return;
            }
            using (System.Windows.Forms.SaveFileDialog sfDlg = new System.Windows.Forms.SaveFileDialog())
            {
                sfDlg.Filter = "CUI Files (*.cuix)|*.cuix";
                sfDlg.DefaultExt = "cuix";
                sfDlg.AutoUpgradeEnabled = true;
                sfDlg.AddExtension = true;
                // The dialog proposes the menu name plus .CUIX; a menu named Custom is offered as
                // Custom.CUIX.
                string oldFileName = (this.m_pCurOpenFile as ZwCadCUIFile).MenuFileName + ".CUIX";
                sfDlg.FileName = oldFileName;
                if (sfDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // A temp file is saved only when its temp folder named after the menu file
                    // exists. That is where SetNewFile creates new files (Path.GetTempPath). A file
                    // opened from disk is always saved.
                    string dirToDelete = System.IO.Path.GetTempPath() + (this.m_pCurOpenFile as ZwCadCUIFile).MenuFileName;
                    try
                    {
                        if (!(this.m_pCurOpenFile as ZwCadCUIFile).m_bIsTempFile || System.IO.Directory.Exists(dirToDelete))
                        {
                            // After saving, the chosen path is loaded back, and SetFile makes that
                            // loaded copy the current file shown in the tree and combo.
                            this.m_pCurOpenFile.Save(sfDlg.FileName);
                            ZwCadCUIFile partCuiFile = null;
                            if (ZwUCHelp.G_MainTree.AddPartFile(sfDlg.FileName))
                            {
                                partCuiFile = ZwUCHelp.G_MainTree.FindFile(sfDlg.FileName) as ZwCadCUIFile;
                            }
                            if (null == partCuiFile)
                            {
                                return;
                            }
                            SetFile(partCuiFile);
                            int i = -1;
                            foreach (CuiFileInfoCls file in CmbCuiFile.Items)
                            {
                                i++;
                                if (file.nIndex == 1)
                                {
                                    break;
                                }
                            }
                            {
                                // Same entry handling as OpenFile: an nIndex 10 entry is inserted
                                // in front of the first nIndex 1 entry and selected.
                                CuiFileInfoCls info = new CuiFileInfoCls(10, partCuiFile.MenuFileName, partCuiFile);
                                CmbCuiFile.Items.Insert(i, info);
                                CmbCuiFile.SelectedIndex = i;
                                this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from saving or loading is shown in a message box; the tree
                        // and combo keep whatever state they had reached.
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
            }
        
        }

        /// <summary>
        /// Trans-mode handler for the entries from InitCmbCuiFile2: nIndex 0 shows MainCuiFile, 1
        /// creates a file, 2 opens one, 3 saves as, 4 does nothing, and any other value (the nIndex
        /// 10 entries and those from the load message) shows the entry's file. A null selection, as
        /// while the list is cleared, is ignored.
        /// </summary>
        private void CmbCuiFileTrans_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CuiFileInfoCls info = CmbCuiFile.SelectedItem as CuiFileInfoCls;
            if (null == info)
            {
                return;
            }
            switch (info.nIndex)
            {
                // The tree is replaced only when MainCuiFile is set, but the refresh message is
                // sent either way.
                case 0://当前文件
                    if (null != MainCuiFile)
                    {
                        this.SetFile(MainCuiFile);
                    }
                    this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);
                    break;
                // SetNewFile rebuilds the combo while this handler is running, so the handler
                // re-enters: clearing the list gives a null selection, which returns at once; with
                // MainCuiFile set, selecting position 0 runs case 0; finally SetNewFile selects
                // the nIndex 4 entry, which does nothing.
                case 1://新建
                    this.SetNewFile();
                    CmbCuiFile.SelectedIndex = 4;
                    this.AddOtherFileIngoCmb();
                    break;
                // If the dialog is cancelled or the file is refused, this entry stays selected, so
                // choosing it again raises no SelectionChanged.
                case 2://已加载文件
                    this.OpenFile();
                    break;
                case 3:
                    this.SaveAsFile();
                    break;
                // The nIndex 4 entry is where SetNewFile and InitCmbCuiFile2 leave the selection,
                // so this branch must not act.
                case 4:
                    break;
                // The refresh message is sent even when the entry has no file.
                default://加载的部分文件
                    ICUIFile f = info.pFile;
                    if (null != f)
                    {
                        this.SetFile(f);
                    }

                    this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);
                    break;
            }
        
        }
        private void AddOtherFileIngoCmb() 
        {
        }

        /// <summary>
        /// Normal-mode handler for the entries from InitCmbCuiFile and the load message: nIndex 0
        /// shows the main tree with enterprise and partial files, 1 shows the main tree alone, 3
        /// loads a file, and any other value shows the entry's file.
        /// </summary>
        private void CmbCuiFile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CuiFileInfoCls info = CmbCuiFile.SelectedItem as CuiFileInfoCls;
            if (null == info)
            {
                return;
            }
            switch(info.nIndex)
            {
                case 0://当前cuix
                    Refresh(m_pMainTree, true);
                    // The main tree goes as wParam and the entry's nIndex as lParam: 0 here and 1
                    // in the next branch.
                    this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_ALREADY_SELECTED, m_pMainTree, 0);
                    break;
                case 1://主菜单
                    Refresh(m_pMainTree, false);
                    this.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_ALREADY_SELECTED, m_pMainTree, 1);
                    break;
                // The dialog is disposed in finally because the break statements below leave the
                // switch from inside the try.
                case 3://加载文件...
                    System.Windows.Forms.OpenFileDialog ofDlg = new System.Windows.Forms.OpenFileDialog();
                    try
                    {
                        ofDlg.Filter = "CUI Files (*.cuix)|*.cuix";
                        ofDlg.DefaultExt = "cuix";
                        ofDlg.AutoUpgradeEnabled = true;
                        ofDlg.Multiselect = false;
                        ofDlg.AddExtension = true;
                        if (ofDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            string sFile = System.IO.Path.GetFileNameWithoutExtension(ofDlg.FileName);
                            // A file whose name is already loaded shows a notice and leaves the
                            // combo on this entry.
                            if (FileHasOpend(sFile))
                            {
                                string sInfor = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3781", EnumResourceType.RT_STRING).ToString();
                                MessageBox.Show(sInfor);
                                break;
                            }
                            ZwCadCUIFile partCuiFile = null;
                            // Loaded through the global main tree, as in OpenFile; if it cannot be
                            // found afterwards the tree is left unchanged.
                            if (ZwUCHelp.G_MainTree.AddPartFile(ofDlg.FileName))
                            {
                                partCuiFile = ZwUCHelp.G_MainTree.FindFile(ofDlg.FileName) as ZwCadCUIFile;
                            }
                            if (null == partCuiFile)
                            {
                                break;
                            }
                            TrMenus.Items.Clear();
                            INode EntityRoot = new ZwRootNode(partCuiFile, 1);//这里虽然为主菜单,但子项可能为企业菜单或外部菜单
                            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
                            TrMenus.Items.Add(RootWnd);
                            RootWnd.Init(EntityRoot);

                            // Sends the load message with the file and its path; this control is
                            // subscribed to it, and OnMessage inserts a combo entry for the file
                            // just before the last entry.
                            RootWnd.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_LOAD_CUI_FILE, partCuiFile, ofDlg.FileName);
                            List<INode> NodeRootChild = EntityRoot.GetSubNode();
                            if (null != NodeRootChild)
                            {
                                foreach (INode node in EntityRoot.GetSubNode())
                                {
                                    AddNode(RootWnd, node);
                                }
                            }
                            RootWnd.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);

                            // Count - 2 is the position just before the trailing load entry, which
                            // is where OnMessage inserts the entry for the file announced above;
                            // selecting it runs the default branch, which rebuilds the tree from
                            // that entry's file.
                            CmbCuiFile.SelectedIndex = CmbCuiFile.Items.Count - 2;
                        }
                        else
                        {
                            // On cancel, going back to position 0 runs case 0 and restores the
                            // combined main view.
                            CmbCuiFile.SelectedIndex = 0;
                        }
                    }
                    finally
                    {
                        if (null != ofDlg)
                        {
                            ofDlg.Dispose();
                        }
                    }
                    break;
                // Entries with other nIndex values come from the load message; the tree shows only
                // that entry's file, and ZwRootNode is built with 2 here where the load branch
                // used 1.
                default:
                    TrMenus.Items.Clear();
                    INode EntityRootOther = new ZwRootNode(info.pFile, 2);//这里虽然为主菜单,但子项可能为企业菜单或外部菜单
                    ZwTreeViewItem RootWndOther = new ZwTreeViewItem();
                    TrMenus.Items.Add(RootWndOther);
                    RootWndOther.Init(EntityRootOther);
                    List<INode> NodeRootChildOther = EntityRootOther.GetSubNode();
                    if (null != NodeRootChildOther)
                    {
                        foreach (INode node in EntityRootOther.GetSubNode())
                        {
                            AddNode(RootWndOther, node);
                        }
                    }
                    // The entry's file is sent as wParam with no lParam, while cases 0 and 1 send
                    // the main tree and their nIndex.
                    RootWndOther.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_ALREADY_SELECTED, info.pFile, null);
                    RootWndOther.SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_FRESH_MAINTRE_VIEW, null, null);
                    break;
            }
        }

        //刷新菜单树
        public void Refresh(ICUIMainTree pMainTree)
        {
            // Rebuilds the full normal view for the current workspace: the main root, a read-only
            // enterprise root and the partial files under the main root's part node, then resets
            // the combo. Old top-level items are UnInit before the clear.
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            INode EntityRoot = pMainTree.GetTreeNode(pMainTree.GetCurrentWS());
            // A root that already has a tree item is added as it is instead of being rebuilt;
            // otherwise a new item is created and Init on it.
            if (null == EntityRoot.GetEntityNode())
            {
                ZwTreeViewItem RootWnd = new ZwTreeViewItem();
                TrMenus.Items.Add(RootWnd);
                RootWnd.Init(EntityRoot);
            }
            else
            {
                ZwTreeViewItem RootWnd = EntityRoot.GetEntityNode() as ZwTreeViewItem;
                TrMenus.Items.Add(RootWnd);
            }

            (TrMenus.Items[TrMenus.Items.Count - 1] as ZwTreeViewItem).IsExpanded = true;
            //初始化OpenedCui
            if ((pMainTree as ZwCUIMainTree).EnterpriseCuiFile != null)
            {
                // The enterprise root's data gets a resource-string suffix so its label stands
                // apart from the main file, and the root item is marked read-only.
                INode EntityRootNode2 = new ZwRootNode((pMainTree as ZwCUIMainTree).EnterpriseCuiFile, 2);
                string sInfo = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3782", EnumResourceType.RT_STRING).ToString();
                string sNewDisplayName = EntityRootNode2.GetData().ToString() + sInfo;
                EntityRootNode2.SetData(sNewDisplayName);

                ZwTreeViewItem RootWnd2 = new ZwTreeViewItem();
                RootWnd2.IsReadOnly = true;
                TrMenus.Items.Add(RootWnd2);
                RootWnd2.Init(EntityRootNode2);
                RootWnd2.IsExpanded = true;
            }
            if ((pMainTree as ZwCUIMainTree).PartCUIFiles != null)
            {
                // Partial files hang under the tree item of the main root's partNode, so nothing
                // is added when that node or its item is missing.
                INode EntityRootNode3 = ((EntityRoot as ZwRootNode).partNode);
                if (EntityRootNode3 != null)
                {
                    ZwTreeViewItem PartItems = EntityRootNode3.GetEntityNode() as ZwTreeViewItem;
                    if (PartItems != null)
                    {
                        foreach (var item in (pMainTree as ZwCUIMainTree).PartCUIFiles)
                        {
                            // Each key of PartCUIFiles becomes its own root, built with 1 as the
                            // ZwRootNode argument; the dictionary values are not used here.
                            INode EntityRootNode2 = new ZwRootNode(item.Key as ZwCadCUIFile, 1);
                            ZwTreeViewItem RootWnd2 = new ZwTreeViewItem();
                            PartItems.Items.Add(RootWnd2);
                            RootWnd2.Init(EntityRootNode2);
                            RootWnd2.IsExpanded = true;
                        }
                    }
                }
            }
            // Rebuilding the combo selects index 0, which raises SelectionChanged. In normal mode
            // that runs case 0 and rebuilds the tree again with the enterprise and partial files.
            this.InitCmbCuiFile();
        }
        /// <summary>
        /// Makes pFile the current file and shows it alone in the tree, expanded, with 3 as the
        /// ZwRootNode argument; callers update the combo themselves.
        /// </summary>
        private void SetFile(ICUIFile pFile)
        {
            m_pCurOpenFile = pFile;
            INode EntityRoot = new ZwRootNode(m_pCurOpenFile, 3);
            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            TrMenus.Items.Add(RootWnd);
            RootWnd.Init(EntityRoot);
            List<INode> NodeRootChild = EntityRoot.GetSubNode();
            if (null != NodeRootChild)
            {
                foreach (INode node in EntityRoot.GetSubNode())
                {
                    AddNode(RootWnd, node);
                }
            }
            RootWnd.IsExpanded = true;
        }
        /// <summary>
        /// Creates a new CUI file in the system temp folder and shows it as the current file. In
        /// trans mode the combo is rebuilt first, which can run the handler for the selected entry
        /// before the new file exists.
        /// </summary>
        public void SetNewFile()
        {
            if (m_bInTrans)
            {
                this.InitCmbCuiFile2();
            }
            m_pCurOpenFile = ZwCUIFile.CreateNewCUIFile(System.IO.Path.GetTempPath());
            int i = -1;
            // The loop has no break, so i ends at the last nIndex 4 entry; the normal-mode list
            // has none, so i stays -1 and the selection is cleared, which the handlers ignore.
            foreach (CuiFileInfoCls info in CmbCuiFile.Items)
            {
                if (info.nIndex == 4)
                {
                    i = CmbCuiFile.Items.IndexOf(info);
                }
            }
            CmbCuiFile.SelectedIndex = i;
            // If no file was created, the combo already points at the nIndex 4 entry but the tree
            // keeps its old content.
            if (null == m_pCurOpenFile)
            {
                return;
            }
            INode EntityRoot = new ZwRootNode(m_pCurOpenFile, 3);
            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            TrMenus.Items.Add(RootWnd);
            RootWnd.Init(EntityRoot);
            List<INode> NodeRootChild = EntityRoot.GetSubNode();
            if (null != NodeRootChild)
            {
                foreach (INode node in EntityRoot.GetSubNode())
                {
                    AddNode(RootWnd, node);
                }
            }
            RootWnd.IsExpanded = true;
        }
        /// <summary>
        /// Shows pFile alone in the tree without making it the current file, so the save buttons
        /// still use CurOpenFile. In trans mode the combo is rebuilt first, even when pFile is
        /// null, and that rebuild can run the handler for its first entry.
        /// </summary>
        public void Refresh(ICUIFile pFile)
        {
            if (m_bInTrans) 
            {
                this.InitCmbCuiFile2();
            }
            if (null == pFile)
            {
                return;
            }

            INode EntityRoot = new ZwRootNode(pFile, 3);
            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            TrMenus.Items.Add(RootWnd);
            RootWnd.Init(EntityRoot);
            List<INode> NodeRootChild = EntityRoot.GetSubNode();
            if (null != NodeRootChild)
            {
                foreach (INode node in EntityRoot.GetSubNode())
                {
                    AddNode(RootWnd, node);
                }
            }
            RootWnd.IsExpanded = true;
        }

        /// <summary>
        /// Hangs the tree item for pNode under pParent; a fresh item takes pParent's read-only
        /// flag, so children of a read-only root such as the enterprise file stay read-only.
        /// </summary>
        private void AddNode(ZwTreeViewItem pParent, INode pNode)
        {
            // A node that already has a tree item is reused as it is, and its read-only flag is
            // not changed. Init builds the whole subtree, so the item is often already here.
            if (null != pNode.GetEntityNode())
            {
                if (!pParent.Items.Contains(pNode.GetEntityNode()))
                    pParent.Items.Add(pNode.GetEntityNode() as ZwTreeViewItem);
                return;
            }
            ZwTreeViewItem WndNode = new ZwTreeViewItem();
            WndNode.IsReadOnly = pParent.IsReadOnly;
            pParent.Items.Add(WndNode);
            WndNode.Init(pNode);
        }

        /// <summary>
        /// Fills the normal-mode combo, dropping any entries added by the load message. The main
        /// file's name appears in the first entry's label and, in brackets after the ID_RB3583
        /// text, in the second; for a main file named Main the second reads as that text followed
        /// by (Main).
        /// </summary>
        private void InitCmbCuiFile()
        {
            CmbCuiFile.Items.Clear();
            string sInfo = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3583", EnumResourceType.RT_STRING).ToString();
            string sMassage = string.Format(sInfo + "({0})", ((m_pMainTree as ZwCUIMainTree).MainCuiFile as ZwCadCUIFile).MenuFileName);
            // nIndex 0 (main, enterprise and partial files) comes first and is the one selected;
            // nIndex 3 ("load file...") stays last, where loaded files are inserted in front of it.
            CmbCuiFileAddItem(0, string.Format(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3783", EnumResourceType.RT_STRING).ToString(), ((m_pMainTree as ZwCUIMainTree).MainCuiFile as ZwCadCUIFile).MenuFileName), null);
            CmbCuiFileAddItem(1, sMassage, (m_pMainTree as ZwCUIMainTree).MainCuiFile);
            CmbCuiFileAddItem(3, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3534", EnumResourceType.RT_STRING).ToString(), null);
            CmbCuiFile.SelectedIndex = 0;
        }
        /// <summary>
        /// Fills the trans-mode combo with one entry per branch of
        /// CmbCuiFileTrans_SelectionChanged; the clear drops the entries added for opened or saved
        /// files.
        /// </summary>
        private void InitCmbCuiFile2()
        {
            CmbCuiFile.Items.Clear();
            if (null != MainCuiFile)
            {
                string sNmae = (MainCuiFile as ZwCadCUIFile).MenuFileName;
                CmbCuiFileAddItem(0, string.Format(ZwWpfHelp.m_ResCenter.GetResource("ID_RB3783", EnumResourceType.RT_STRING).ToString(), sNmae), null);
            }
            // These entries carry no file; their meaning comes from nIndex alone.
            CmbCuiFileAddItem(1, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3784", EnumResourceType.RT_STRING).ToString(), null);
            CmbCuiFileAddItem(2, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3785", EnumResourceType.RT_STRING).ToString(), null);
            CmbCuiFileAddItem(3, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3786", EnumResourceType.RT_STRING).ToString(), null);
            CmbCuiFileAddItem(4, ZwWpfHelp.m_ResCenter.GetResource("ID_RB3585", EnumResourceType.RT_STRING).ToString(), null);
            // With MainCuiFile set, index 0 is selected, which raises SelectionChanged and runs
            // whichever handler is attached for that entry. Without it, index 0 is New, which
            // would call back here, so the last entry (nIndex 4, which does nothing) is selected.
            CmbCuiFile.SelectedIndex = null != MainCuiFile ? 0 : CmbCuiFile.Items.Count - 1;
        }
        private void CmbCuiFileAddItem(int i, string sName, ICUIFile pFile)
        {
            CuiFileInfoCls info = new CuiFileInfoCls(i, sName, pFile);
            CmbCuiFile.Items.Add(info);
        }

        /// <summary>
        /// 刷新菜单树
        /// </summary>
        /// <param name="pMainTree"></param>
        /// <param name="bFlag"></param>
        private void Refresh(ICUIMainTree pMainTree, bool bFlag)
        {
            // Private overload used by the normal combo handler: it always builds a new item for
            // the current workspace root, and unlike the public overload it passes each root's sub
            // nodes to AddNode and leaves the combo alone.
            INode EntityRootNode = pMainTree.GetTreeNode(pMainTree.GetCurrentWS());
            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            TrMenus.Items.Add(RootWnd);
            RootWnd.Init(EntityRootNode);
            List<INode> NodeRootChild = EntityRootNode.GetSubNode();
            if (null != NodeRootChild)
            {
                foreach (INode node in EntityRootNode.GetSubNode())
                {
                    AddNode(RootWnd, node);
                }
            }
            RootWnd.IsExpanded = true;
            //初始化OpenedCui
            if (bFlag)
            {
                // With bFlag false (entry 1) only the main root is shown; with it true (entry 0)
                // the enterprise and partial files are added as well.
                if ((pMainTree as ZwCUIMainTree).EnterpriseCuiFile != null)
                {
                    //加载企业cuix文件
                    INode EntityRootNode2 = new ZwRootNode((pMainTree as ZwCUIMainTree).EnterpriseCuiFile, 2);//这里虽然为主菜单,但子项可能为企业菜单或外部菜单
                    string sInfo = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3782", EnumResourceType.RT_STRING).ToString();
                    string sNewDisplayName = EntityRootNode2.GetData().ToString() + sInfo;

                    EntityRootNode2.SetData(sNewDisplayName);

                    ZwTreeViewItem RootWnd2 = new ZwTreeViewItem();
                    RootWnd2.IsReadOnly = true;//设置之后子项连带鼠标右键菜单都不可用加载的cui文件不能操作
                    TrMenus.Items.Add(RootWnd2);
                    RootWnd2.Init(EntityRootNode2);
                    // Children of the enterprise root inherit its read-only flag through AddNode.
                    List<INode> NodeRootChild2 = EntityRootNode2.GetSubNode();
                    if (null != NodeRootChild2)
                    {
                        foreach (INode node in EntityRootNode2.GetSubNode())
                        {
                            AddNode(RootWnd2, node);
                        }
                    }
                    RootWnd2.IsExpanded = true;
                }
                if ((pMainTree as ZwCUIMainTree).PartCUIFiles != null)
                {
                    // As in the public overload, partial files go under the part node's existing
                    // tree item; here each one also gets its sub nodes added.
                    INode EntityRootNode3 = ((EntityRootNode as ZwRootNode).partNode);
                    if (EntityRootNode3 != null)
                    {
                        ZwTreeViewItem PartItems = EntityRootNode3.GetEntityNode() as ZwTreeViewItem;
                        if (PartItems != null)
                        {
                            //加载部分cuix文件
                            #region
                            foreach (var item in (pMainTree as ZwCUIMainTree).PartCUIFiles)
                            {
                                INode EntityRootNode2 = new ZwRootNode(item.Key as ZwCadCUIFile, 1);

                                ZwTreeViewItem RootWnd2 = new ZwTreeViewItem();
                                PartItems.Items.Add(RootWnd2);
                                RootWnd2.Init(EntityRootNode2);
                                List<INode> NodeRootChild2 = EntityRootNode2.GetSubNode();
                                if (null != NodeRootChild2)
                                {
                                    foreach (INode node in EntityRootNode2.GetSubNode())
                                    {
                                        AddNode(RootWnd2, node);
                                    }
                                }
                                RootWnd2.IsExpanded = true;
                            }
                            #endregion
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Compares the name without folder or extension case-insensitively with the MenuFileName
        /// of each file in CUIFiles, the enterprise file and each partial file; a path ending in
        /// Custom.cuix gives Custom, which matches a loaded menu named CUSTOM. Returns false only
        /// when none match.
        /// </summary>
        private bool FileHasOpend(string sFileName)
        {
            string sFile = System.IO.Path.GetFileNameWithoutExtension(sFileName);
            foreach (KeyValuePair<ICUIFile, string> pair in (m_pMainTree as ZwCUIMainTree).CUIFiles)
            {
                if (string.Compare(sFile, (pair.Key as ZwCUIFile).MenuFileName, true) == 0)
                {
                    return true;
                }
            }
            //企业菜单
            if ((m_pMainTree as ZwCUIMainTree).EnterpriseCuiFile != null)
            {
                //加载企业cuix文件
                string sName = ((m_pMainTree as ZwCUIMainTree).EnterpriseCuiFile as ZwCUIFile).MenuFileName;
                if (string.Compare(sFile, sName, true) == 0)
                {
                    return true;
                }
            }
            //部分菜单
            if ((m_pMainTree as ZwCUIMainTree).PartCUIFiles != null)
            {
                //加载部分cuix文件
                foreach (KeyValuePair<ICUIFile, string> item in (m_pMainTree as ZwCUIMainTree).PartCUIFiles)
                {
                    if (string.Compare(sFile, (item.Key as ZwCUIFile).MenuFileName, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 设置菜单数据
        /// </summary>
        /// <param name="pMainTree"></param>
        public void SetCUIMainTree(ICUIMainTree pMainTree)
        {
            // A null tree or the tree already held is ignored; nothing is redrawn here, so the
            // view changes only on a later Refresh.
            if (null != pMainTree && m_pMainTree != pMainTree)
            {
                m_pMainTree = pMainTree;
            }
        }

        /// <summary>
        /// Rebuilds the full normal view from the stored main tree and resets the combo, through
        /// Refresh(ICUIMainTree).
        /// </summary>
        public void Refresh()
        {
            this.Refresh(m_pMainTree);
        }

        /// <summary>
        /// Shows only the root of the given workspace with its sub nodes; enterprise and partial
        /// files, expansion and the combo are left out. Nothing happens when there is no main tree
        /// or workspace.
        /// </summary>
        public void Refresh(ICUIWorkSpace pWS)
        {
            if (null == m_pMainTree || null == pWS)
            {
                return;
            }
            INode root = m_pMainTree.GetTreeNode(pWS);

            ZwTreeViewItem RootWnd = new ZwTreeViewItem();
            if (TrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem item in TrMenus.Items)
                {
                    item.UnInit();
                }
            }
            TrMenus.Items.Clear();
            TrMenus.Items.Add(RootWnd);
            RootWnd.Init(root);
            List<INode> NodeRootChild = root.GetSubNode();
            if (null != NodeRootChild)
            {
                foreach (INode node in root.GetSubNode())
                {
                    this.AddNode(RootWnd, node);
                }
            }
        }

        //IZwWpfMsg
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            // The IZwWpfMsg send and post calls forward their arguments unchanged to the center in
            // ZwWpfHelp.
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }
        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        /// <summary>
        /// Handles the four subscribed message types; any other type falls through the switch and
        /// is ignored.
        /// </summary>
        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            switch (nId)
            {
                case (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE:
                    {
                        // Assigning through the property raises SelectedNodeChangeEvent.
                        SelectedNode = wParam;
                        break;
                    }
                case (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_LOAD_CUI_FILE:
                    {
                        // Only a ZwCadCUIFile payload gets a combo entry; null or any other
                        // payload is ignored.
                        if (null == wParam)
                        {
                            return;
                        }
                        ZwCadCUIFile file = wParam as ZwCadCUIFile;
                        if (null == file)
                        {
                            return;
                        }
                        // ZwWpfHelp.G_CuiFileIndex is read and then incremented, so each entry
                        // added here takes the counter's current value as its nIndex; the normal
                        // handler's default branch shows it as long as that value is not 0, 1 or
                        // 3.
                        CuiFileInfoCls info = new CuiFileInfoCls(ZwWpfHelp.G_CuiFileIndex++, file.MenuFileName, file);
                        // The entry goes in front of the last entry, which is the nIndex 3 load
                        // entry in the normal list and the nIndex 4 entry in the trans list.
                        CmbCuiFile.Items.Insert(CmbCuiFile.Items.Count - 1, info);
                        break;
                    }
                case (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_FILE_FILE_MODIFILE:
                    {
                        // Any modification re-enables Save until btnSave_Click disables it again.
                        this.btnSave.IsEnabled = true;
                        break;
                    }
                case (MsgType)MsgDefine2.WPF_MSG_DEF_WPF_NODE_NAME_CHANGED:
                    {
                        // Only a selected ZwTreeViewItem is handled; the first TextBlock found in
                        // its visual tree is refreshed from the item's Header.
                        if (null != m_ObjNode && (m_ObjNode is ZwTreeViewItem))
                        {
                            TextBlock wndBlock = ZwWpfHelp.FindVisualChild<TextBlock>(m_ObjNode as ZwTreeViewItem);
                            if (null != wndBlock)
                            {
                                // A TextBlock whose text is empty is left empty, and a ribbon
                                // element passed in wParam then receives that empty text as its
                                // Name.
                                if (!string.IsNullOrEmpty(wndBlock.Text))
                                {
                                    wndBlock.Text = (m_ObjNode as ZwTreeViewItem).Header.ToString();
                                }
                            }

                            // A ZwRibbonElement passed as wParam takes the TextBlock's text as its
                            // Name, keeping the element's name equal to the tree label.
                            if (null != wParam && null != wndBlock)
                            {
                                if (wParam is ZwRibbonElement)
                                {
                                    (wParam as ZwRibbonElement).Name = wndBlock.Text;
                                }
                            }
                        }

                        break;
                    }
            }
        }
    }
}
