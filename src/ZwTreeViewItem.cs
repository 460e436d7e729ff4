using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Tree item that shows one INode of a customization file. Its Header is the node's data (a
    /// model object, or a string for a category node), so the label is the data's ToString().
    /// A command dragged from the command list onto a panel, row, element or quick access toolbar
    /// of the file tree becomes a command button there.
    /// </summary>
    public class ZwTreeViewItem : TreeViewItem
    {
        private INode m_Node = null;
        // True for an item of the workspace contents tree (Init_WS).
        private bool m_bWS = false;

        public ZwTreeViewItem()
        {
            AllowDrop = true;
        }

        /// <summary>
        /// Set for the items of a file that must not be changed (the enterprise file); Init hands
        /// it on to the child items, such an item takes no dropped command, and the property panes
        /// disable their editors for it.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The node this item shows (null once released).
        /// </summary>
        public INode Node
        {
            get { return m_Node; }
        }

        /// <summary>
        /// Shows node in the file tree and builds the items of its whole subtree, so that every
        /// descendant node's GetEntityNode() returns its item (UCMenuTree looks up the item of
        /// ZwRootNode.partNode right after Init).
        /// </summary>
        public void Init(INode node)
        {
            Bind(node, false);
            List<INode> subNodes = node.GetSubNode();
            if (subNodes == null)
            {
                return;
            }
            foreach (INode sub in subNodes)
            {
                ZwTreeViewItem item = new ZwTreeViewItem();
                item.IsReadOnly = IsReadOnly;
                Items.Add(item);
                item.Init(sub);
            }
        }

        /// <summary>
        /// Shows node in the workspace contents tree; the caller (UCWSMenuTree.AddNode) adds the
        /// child items.
        /// </summary>
        public void Init_WS(INode node)
        {
            Bind(node, true);
        }

        private void Bind(INode node, bool bWS)
        {
            m_Node = node;
            m_bWS = bWS;
            node.SetEntityNode(this);
            Header = node.GetData();
            // A file's root item carries its file, which the TowlineProperty pane shows.
            ZwRootNode root = node as ZwRootNode;
            Tag = root != null ? (object)root.m_pFile : node;
        }

        /// <summary>
        /// Releases the subtree: each node forgets its item, so a later refresh builds new items
        /// instead of reusing released ones.
        /// </summary>
        public void UnInit()
        {
            foreach (object o in Items)
            {
                ZwTreeViewItem item = o as ZwTreeViewItem;
                if (item != null)
                {
                    item.UnInit();
                }
            }
            Items.Clear();
            if (m_Node != null && m_Node.GetEntityNode() == this)
            {
                m_Node.SetEntityNode(null);
            }
            m_Node = null;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            if (m_Node == null)
            {
                return;
            }
            if (m_bWS)
            {
                SendMessage(this, null, MsgType.NODE_SELECTED, this, null);
                return;
            }
            SendMessage(this, null, (MsgType)MsgDefine2.WPF_MSG_DEF_CUI_SELECTED_NODE_CHANGE, this, null);
            // The command list follows a selected ribbon element to its command.
            if (Header is ZwRibbonElement)
            {
                SendMessage(this, null, MsgType.CMD_SELECTED_CHANGED, Header, null);
            }
        }

        /// <summary>
        /// A command dragged from the command list may drop on a panel, a row, an element or a
        /// quick access toolbar of a file that may be changed; UCCommand.DropMacro decides the
        /// rest.
        /// </summary>
        private bool CanDrop(DragEventArgs e)
        {
            return !IsReadOnly && !m_bWS && m_Node != null && e.Data.GetDataPresent(typeof(ZwMenuMacro))
                && (Header is ZwRibbonPanelSource || Header is ZwRibbonElement || Header is ZwQuickAccessToolbar);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effects = CanDrop(e) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (CanDrop(e))
            {
                // Adds the button to the model, and its item here, selected.
                UCCommand.DropOnTreeItem(this, e);
            }
        }

        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }
    }
}
