/*
 * Shows the current workspace as a tree and drives a button that switches workspace customizing on
 * and off, staying in step with other parts through the shared message center. The constructor
 * sets button labels from resources and subscribes to six message types. UnInit drops those same
 * subscriptions and releases the tree items, so it must run before the control is discarded.
 * SetCUIMainTree must supply the main tree before Refresh(pWS) can build anything: Refresh clears
 * the old items, asks the main tree for the workspace node, broadcasts the selection change and
 * rebuilds the hierarchy recursively through AddNode. OnMessage answers those messages by updating
 * the button label, the customizing flag, the selected node and the workspace caption.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ZwRibbonBase;
using System.Windows.Controls.Ribbon;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// Interaction logic for UCWSMenuTree.xaml
    /// </summary>
    public partial class UCWSMenuTree : ZwUCBase, ICUI, IZwWpfMsg
    {
        public delegate void SelectedNodeChangeHandle(object sender, ZwWpfEventArgs e);
        /// <summary>
        /// Raised by the SelectedNode setter each time a node is assigned, including when OnMessage
        /// handles NODE_SELECTED.
        /// </summary>
        public event SelectedNodeChangeHandle SelectedNodeChangeEvent;

        /// <summary>
        /// These constants are not used, because the labels come from resources.
        /// </summary>
        private const string STRING_WORKSPACE = "Workspace Contents";
        private const string STRING_CUSTOMWORKSPACE = "Customize Workspace";
        private const string STRING_COMPLETE = "Done";

        /// <summary>
        /// Shared message center taken from ZwWpfHelp; every send, post, subscribe and unsubscribe
        /// in this control goes through it.
        /// </summary>
        private CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;
        /// <summary>
        /// True while customizing is on. BtnCustom_Click reads it to choose which message to send,
        /// and only OnMessage sets or clears it.
        /// </summary>
        private bool m_bCustom = false;
        private ICUIMainTree m_pMainTree = null;

        /// <summary>
        /// Workspace from the last Refresh call that had both a main tree and a workspace; it is
        /// reused for CUSTOMWORKSPACE_REFRESH and sent with customize messages.
        /// </summary>
        private ICUIWorkSpace m_WorkSpace = null;
        private Object m_ObjNode = null;
        public Object SelectedNode
        {
            // Stores the value and then raises SelectedNodeChangeEvent with it, even when the same
            // value or null is set again.
            set
            {
                m_ObjNode = value;
                ZwWpfEventArgs e = new ZwWpfEventArgs(value);
                if (SelectedNodeChangeEvent != null)
                {
                    SelectedNodeChangeEvent(this, e);
                }
            }
            get
            {
                return m_ObjNode;
            }
        }

        public UCWSMenuTree()
        {
            // The customize button starts with the non-customizing label, the same text that
            // COMPLETE and CLICK restore.
            InitializeComponent();
            BtnWSContent.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3493", EnumResourceType.TEXT);
            BtnCustom.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3407", EnumResourceType.TEXT).ToString();
            BtnCustom.Click += new RoutedEventHandler(BtnCustom_Click);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(UCWSMenuTree_MouseLeftButtonDown);
            // Each subscription here has a matching unsubscribe in UnInit, so a message type added
            // in one place needs the other too.
            m_MsgCenter.SubscribeMsg(this, MsgType.NODE_SELECTED);
            m_MsgCenter.SubscribeMsg(this, MsgType.CUSTOMWORKSPACE_REFRESH);
            m_MsgCenter.SubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CLICK);
            m_MsgCenter.SubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL);
            m_MsgCenter.SubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE);
            m_MsgCenter.SubscribeMsg(this, MsgType.CUI_WORKSPACE_RENAME);
        }

        public void UnInit()
        {
            m_MsgCenter.UnSubscribeMsg(this, MsgType.NODE_SELECTED);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CUSTOMWORKSPACE_REFRESH);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CLICK);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE);
            m_MsgCenter.UnSubscribeMsg(this, MsgType.CUI_WORKSPACE_RENAME);
            // Each top-level item is released before the tree itself.
            if (WSTrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem node in WSTrMenus.Items)
                {
                    node.UnInit();
                }
            }
            WSTrMenus.UnInit();
        }

        void UCWSMenuTree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Focus is taken only when the click started on the control itself, not on a child
            // such as the tree or a button.
            if (e.Source.Equals(this))
            {
                this.Focus();
            }
        }

        void BtnCustom_Click(object sender, RoutedEventArgs e)
        {
            // The button toggles customizing: while it is on, the click sends COMPLETE, otherwise
            // it sends CTRL with the current workspace. The flag and label are not changed here;
            // they change in OnMessage when this control receives CTRL or COMPLETE.
            if (m_bCustom)
            {
                SendMessage(null, null, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE, null, null);
            }
            else
            {
                SendMessage(null, null, MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL, m_WorkSpace, null);
            }
        }

        public void SetCUIMainTree(ICUIMainTree pMainTree)
        {
            // A null argument or the same tree again leaves the stored tree unchanged.
            if (pMainTree != null && (m_pMainTree != pMainTree))
            {
                m_pMainTree = pMainTree;
            }

        }

        /// <summary>
        /// Empty; only the overload that takes a workspace rebuilds the tree.
        /// </summary>
        public void Refresh()
        {

        }

        public void Refresh(ICUIWorkSpace pWS)
        {
            // Old items are released and cleared first. With no main tree or a null workspace, the
            // tree is left empty and m_WorkSpace keeps its earlier value.
            if (WSTrMenus.Items.Count > 0)
            {
                foreach (ZwTreeViewItem node in WSTrMenus.Items)
                {
                    node.UnInit();
                }
            }
            WSTrMenus.Items.Clear();
            if (m_pMainTree == null || pWS == null)
            {
                return;
            }
            INode pWSNode = m_pMainTree.GetWSTreeNode(pWS);
            m_WorkSpace = pWS;
            // The selection change is broadcast before the items are built.
            SendMessage(null, null, MsgType.SELECT_WORKSPACE_CHANGED, m_WorkSpace, null);
            ZwTreeViewItem item = new ZwTreeViewItem();
            WSTrMenus.Items.Add(item);
            item.Init_WS(pWSNode);
            if (pWSNode.GetSubNode() != null)
            {
                foreach (INode child in pWSNode.GetSubNode())
                {
                    AddNode(item, child);
                }
            }
            // Only the root and its direct children are expanded; deeper levels built by AddNode
            // stay collapsed.
            item.IsExpanded = true;
            foreach (ZwTreeViewItem node in item.Items)
            {
                node.IsExpanded = true;
            }
        }

        /// <summary>
        /// Builds depth-first. Each item is attached to its parent before Init_WS runs on it, and
        /// then its children are added the same way, so the recursion goes as deep as the node
        /// hierarchy.
        /// </summary>
        private void AddNode(ZwTreeViewItem pParent, INode pNode)
        {
            ZwTreeViewItem item = new ZwTreeViewItem();
            pParent.Items.Add(item);
            item.Init_WS(pNode);
            if (pNode.GetSubNode() != null)
            {
                foreach (INode child in pNode.GetSubNode())
                {
                    AddNode(item, child);
                }
            }


        }

        /// <summary>
        /// Sending and posting both pass straight to the shared message center.
        /// </summary>
        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            this.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            switch (nId)
            {
                #region 选择节点
                case MsgType.NODE_SELECTED:
                    {
                        SelectedNode = wParam;
                    }
                    break;
                #endregion

                // Customizing starts: the button shows its alternate label and the flag turns on,
                // so the next click sends COMPLETE.
                case MsgType.TYPE_CUSTOMIZE_WORKSPACE_CTRL:
                    {
                        BtnCustom.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3494", EnumResourceType.TEXT).ToString();
                        m_bCustom = true;
                    }
                    break;

                case MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE:
                    {
                        BtnCustom.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3407", EnumResourceType.TEXT).ToString();
                        m_bCustom = false;
                    }
                    break;

                // A CLICK message ends customizing. It restores the label, sends COMPLETE with the
                // current workspace and clears the flag.
                case MsgType.TYPE_CUSTOMIZE_WORKSPACE_CLICK:
                    {
                        BtnCustom.Content = ZwWpfHelp.m_ResCenter.GetResource("ID_RB3407", EnumResourceType.TEXT).ToString();
                        SendMessage(null, null, MsgType.TYPE_CUSTOMIZE_WORKSPACE_COMPLETE, m_WorkSpace, null);
                        m_bCustom = false;
                    }
                    break;

                case MsgType.CUI_WORKSPACE_RENAME:
                    {
                        // Only a ZwWorkSpaceInfo argument starts a rename, but its content is not
                        // read; the caption is rebuilt from the root item's header.
                        if (wParam == null || !(wParam is ZwWorkSpaceInfo))
                        {
                            return;
                        }
                        // Only the first top-level item whose header is a ZwCUIWorkSpace is
                        // handled. Its first TextBlock gets the header's string form, unless that
                        // TextBlock is missing or already empty.
                        foreach (ZwTreeViewItem node in WSTrMenus.Items)
                        {
                            if (node.Header is ZwCUIWorkSpace)
                            {
                                TextBlock pTextBlock = ZwWpfHelp.FindVisualChild<TextBlock>(node);
                                if (pTextBlock == null || String.IsNullOrEmpty(pTextBlock.Text))
                                {
                                    break;
                                }
                                pTextBlock.Text = node.Header.ToString();
                                break;
                            }
                        }
                    }
                    break;

                case MsgType.CUSTOMWORKSPACE_REFRESH:
                    {
                        // Rebuilds the tree for the workspace last shown; before a first
                        // successful Refresh, nothing happens.
                        if (m_WorkSpace != null)
                        {
                            Refresh(m_WorkSpace);
                        }
                    }
                    break;
            }
        }
    }
}
