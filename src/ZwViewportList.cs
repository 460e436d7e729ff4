namespace ZwRibbonControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ZwRibbonBase;

    /// <summary>
    /// Viewport configuration list: its owner fills it (ViewportListInfo, shown by name) on
    /// MSG_VP_temporaryop and runs the command of the entry chosen. Choosing a new entry is a
    /// selection change; clicking the entry already selected raises ItemClickEvent, so it can be
    /// run again.
    /// </summary>
    public class ZwViewportList : ListBoxBase
    {
        public delegate void ItemClickHandle(object sender, ZwWpfEventArgs e);

        public event ItemClickHandle ItemClickEvent;

        private int m_iPressIndex = -1;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            this.m_iPressIndex = this.SelectedIndex;
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            bool bOnItem = ContainerFromElement(this, e.OriginalSource as DependencyObject) is ListBoxItem;
            if (this.ItemClickEvent != null && bOnItem && this.SelectedIndex > -1 && this.SelectedIndex == this.m_iPressIndex)
            {
                this.ItemClickEvent(this, new ZwWpfEventArgs(null));
            }
            this.m_iPressIndex = -1;
        }
    }
}
