using System.Windows.Controls;

namespace ZwRibbonControls
{
    /// <summary>
    /// Tree of ZwTreeViewItem nodes, used by UCMenuTree and UCWSMenuTree.
    /// </summary>
    public class UCTreeView : TreeView
    {
        /// <summary>
        /// Drops the items; the caller releases each item (ZwTreeViewItem.UnInit) first.
        /// </summary>
        public void UnInit()
        {
            Items.Clear();
        }
    }
}
