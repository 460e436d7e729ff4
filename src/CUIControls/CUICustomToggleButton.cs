using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZwRibbonBase;

namespace ZwRibbonControls.CUIControls
{
    /// <summary>
    /// One element of the panel preview (UCGroup): shows objControl and selects the ribbon
    /// element in objData when clicked. The panel's buttons act as one choice: a click checks
    /// this one and Panel_Preview_Click clears the others.
    /// </summary>
    public class CUICustomToggleButton : ToggleButton, IZwWpfMsg
    {
        public delegate void IsCheckedChangeHandle(object sender, ZwWpfEventArgs e);
        public event IsCheckedChangeHandle IsCheckedChangeEvent;

        private object m_objControl;
        public object objData { get; set; }

        /// <summary>
        /// The shown control; it takes no mouse input, so a click reaches this button.
        /// </summary>
        public object objControl
        {
            get { return m_objControl; }
            set
            {
                m_objControl = value;
                UIElement ui = value as UIElement;
                if (ui != null)
                {
                    ui.IsHitTestVisible = false;
                    ui.Focusable = false;
                }
                Content = value;
            }
        }

        public CUICustomToggleButton()
        {
            Margin = new Thickness(1);
            Padding = new Thickness(1);
            VerticalAlignment = VerticalAlignment.Top;
            ZwWpfHelp.m_MsgCenter.SubscribeMsg(this, MsgType.Panel_Preview_Click);
        }

        public void UnRegistMSG()
        {
            ZwWpfHelp.m_MsgCenter.UnSubscribeMsg(this, MsgType.Panel_Preview_Click);
        }

        protected override void OnToggle()
        {
            // A click never clears the selection; another element's click does.
            IsChecked = true;
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (IsCheckedChangeEvent != null)
                IsCheckedChangeEvent(this, new ZwWpfEventArgs(objData));
        }

        public void SendMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.SendMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void PostMessage(object sender, object oTarget, MsgType nId, object wParam, object lParam)
        {
            ZwWpfHelp.m_MsgCenter.PostMessage(sender, oTarget, nId, wParam, lParam);
        }

        public void OnMessage(MsgType nId, object wParam, object lParam)
        {
            if (nId != MsgType.Panel_Preview_Click)
                return;
            if (wParam != this)
            {
                IsChecked = false;
                return;
            }
            // The command list selects the element's command, then the tree its node (which
            // shows the element's properties and may rebuild this preview).
            SendMessage(this, null, MsgType.RIBBONBUTTON_SELECTD, this, null);
            UCGroup group = ZwWpfHelp.FindVisualParent<UCGroup>(this);
            CuiMainWnd wnd = group == null ? null : group.parentUC as CuiMainWnd;
            if (wnd != null && objData != null)
                SelectTreeItem(wnd.ID_MainTree.TrMenus, objData);
        }

        /// <summary>
        /// Selects the tree item whose Header is data, expanding its ancestors.
        /// </summary>
        public static bool SelectTreeItem(ItemsControl parent, object data)
        {
            foreach (object o in parent.Items)
            {
                TreeViewItem item = o as TreeViewItem;
                if (item == null)
                    continue;
                if (item.Header == data)
                {
                    item.IsSelected = true;
                    item.BringIntoView();
                    return true;
                }
                if (SelectTreeItem(item, data))
                {
                    item.IsExpanded = true;
                    return true;
                }
            }
            return false;
        }
    }
}
