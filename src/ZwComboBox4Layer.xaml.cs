/*
 * A layer drop-down built on ComboBoxBase whose items are LayerInfo objects. Clicking a state
 * image in an item toggles the on, frozen, locked or layout-frozen flag, and clicking the color
 * rectangle reports a color edit. Each toggle first raises PreLayerStateChangeEvent. A handler can
 * veto it by setting LayerStateCanBeChanged to false, which restores the flags from a clone;
 * otherwise LayerStateChangeEvent is raised. bChangingState is set during the pre-change event,
 * and both click handlers swallow clicks while it is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Threading;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// 因为树结构控件不能有index对应item，为了兼容原来的接口，故使另外一个添加图层控件
    /// </summary>
    public partial class ZwComboBox4Layer : ComboBoxBase
    {
        //控件消息传递
        public delegate void LayerStateChangeHandle( object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event LayerStateChangeHandle LayerStateChangeEvent;

        public delegate void PreLayerStateChangeHandle( object sender, ZwRibbonBase.ZwWpfEventArgs e);
        public event PreLayerStateChangeHandle PreLayerStateChangeEvent;

        protected virtual void OnLayerStateChange( ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (LayerStateChangeEvent != null)
            {
                LayerStateChangeEvent( this, e);
            }
        }

        protected virtual void OnPreLayerStateChange( ZwRibbonBase.ZwWpfEventArgs e)
        {
            if (PreLayerStateChangeEvent != null)
            {
                PreLayerStateChangeEvent( this, e);
            }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        /// <summary>
        /// This override is empty and does not call base, so the base class's handling of
        /// focus-within changes never runs for this control.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        enum ImageType
        {
            Switch,
            Frozen,
            Lock
        }
        /// <summary>
        /// True while PreLayerStateChangeEvent handlers run inside ChangeState. It can also be set
        /// through LayerStateBeChanging.
        /// </summary>
        bool bChangingState = false;

        /// <summary>
        /// 构造
        /// </summary>
        public ZwComboBox4Layer()
        {
            InitializeComponent();
            // The drop-down is capped at 310 device-independent pixels. The control starts in
            // model mode.
            this.MaxDropDownHeight = 310;
            Switch(true);
        }

        /// <summary>
        /// 切换响应
        /// </summary>
        public void Switch(bool bUnderModel)
        {
            // Looks up the item and control templates in this control's own resource dictionary.
            // True picks the model pair and false picks the layout pair.
            if (bUnderModel)
            {
                this.ItemTemplate = Resources["ItemTemplateModel"] as DataTemplate;
                this.Template = Resources["CmbTemplateModel"] as ControlTemplate;
            }
            else
            {
                this.ItemTemplate = Resources["ItemTemplateLayout"] as DataTemplate;
                this.Template = Resources["CmbTemplateLayout"] as ControlTemplate;
            }
        }

        private void Image_MouseLeftButtonUp( object sender, MouseButtonEventArgs e)
        {
            //由于窗口要刷新故直接返回，否则会导致编辑图层时出现删除其他选中图层
            if (bChangingState)
            {
                e.Handled = true;
                return;
            }

            Image img = sender as Image;
            ComboBoxItem item = ZwWpfHelp.FindVisualParent<ComboBoxItem>(img);
            if (item == null)
                return;

            LayerInfo layer = item.Content as LayerInfo;
            if (layer == null)
                return;

            // update state in combobox items
            int iIndex = this.Items.IndexOf(layer);

            // The image's Tag selects the flag: "Switch", "Frozen", "Lock" or "FrozenLayout". Any
            // other tag changes no flag, but ChangeState still raises its events.
            ChangeState(img.Tag.ToString(), iIndex, img);

            e.Handled = true;
        }

        /// <summary>
        /// Sets nIndex to a code for the action so handlers can tell which flag changed: 0, 1, 2 or
        /// 5 here, while the color click uses 4.
        /// </summary>
        private void ChangeState(string sType, int nIndex, Image p)
        {
            LayerInfo info = Items[nIndex] as LayerInfo;
            if (info == null)
                return;

            bChangingState = true;

            // The clone keeps the flag values from before the toggle, so a veto can put them back.
            // A veto does not reset nIndex.
            LayerInfo tempInfo = info.Clone();

            if (String.Compare(sType, "Switch") == 0)
            {
                info.nIndex = 0;
                info.IsSwitchOn = !info.IsSwitchOn;
            }
            else if (String.Compare(sType, "Frozen") == 0)
            {
                info.nIndex = 1;
                info.IsFrozen = !info.IsFrozen;
            }
            else if (String.Compare(sType, "Lock") == 0)
            {
                info.nIndex = 2;
                info.IsLocked = !info.IsLocked;
            }
            else if (String.Compare(sType, "FrozenLayout") == 0)
            {
                info.nIndex = 5;
                info.IsLayFrozen = !info.IsLayFrozen;
            }

            //预先发送消息，有model子窗口
            OnPreLayerStateChange(new ZwRibbonBase.ZwWpfEventArgs(info));

            // The flag is cleared only after every pre-change handler has returned, so clicks that
            // arrive while such a handler is running are dropped.
            bChangingState = false;

            if (!LayerStateCanBeChanged)
            {
                info.IsSwitchOn = tempInfo.IsSwitchOn;
                info.IsFrozen = tempInfo.IsFrozen;
                info.IsLocked = tempInfo.IsLocked;
                info.IsLayFrozen = tempInfo.IsLayFrozen;
                return;
            }

            ZwRibbonBase.ZwWpfEventArgs e = new ZwRibbonBase.ZwWpfEventArgs(info);
            OnLayerStateChange(e);
        }

        /// <summary>
        /// 获取条目索引
        /// </summary>
        public int GetItemIndexFromName(string sName)
        {
            // Returns the index of the first item whose LayerName matches, ignoring case, or -1
            // when none matches.
            int retValue = -1;
            LayerInfo layerInfo;
            foreach (object oItem in this.Items)
            {
                layerInfo = oItem as LayerInfo;
                if (String.Compare(sName, layerInfo.LayerName, true) == 0)
                {
                    retValue = this.Items.IndexOf(oItem);
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// 通过名称获取条目
        /// </summary>
        public LayerInfo GetItemFromName(string sName)
        {
            // Uses the same case-insensitive match, returning the first matching item or null.
            LayerInfo layerInfo;
            foreach (object oItem in this.Items)
            {
                layerInfo = oItem as LayerInfo;

                if (String.Compare(sName, layerInfo.LayerName, true) == 0)
                {
                    return layerInfo;
                }
            }
            return null;
        }

        private void Rectangle_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            //由于窗口要刷新故直接返回，否则会导致编辑图层时出现删除其他选中图层
            if (bChangingState)
            {
                e.Handled = true;
                return;
            }

            // The drop-down is closed before the color event is raised.
            IsDropDownOpen = false;

            Rectangle rect = sender as Rectangle;
            ComboBoxItem item = ZwWpfHelp.FindVisualParent<ComboBoxItem>(rect);
            if (item == null)
                return;

            LayerInfo layer = item.Content as LayerInfo;
            if (layer == null)
                return;

            // update state in combobox items
            int iIndex = this.Items.IndexOf( layer);

            //触发颜色更改事件
            layer.nIndex = 4;
            ZwRibbonBase.ZwWpfEventArgs es = new ZwRibbonBase.ZwWpfEventArgs( layer );
            OnLayerStateChange(es);

            // Reads LayerColor after the handlers have run, so the color they set is painted into
            // the rectangle.
            rect.Fill = new SolidColorBrush(layer.LayerColor);

            //假如当前选中的图层为要修改的则直接刷新并显示修改后的颜色内容
            if (this.SelectedIndex == iIndex)
            {
                //刷新
                bCanSendMsg = false;
                // Deselecting and reselecting the same index makes the selection box show the item
                // again with its new color. bCanSendMsg is false only across these two
                // assignments.
                this.SelectedIndex = -1;
                this.SelectedIndex = iIndex;
                bCanSendMsg = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Starts true and is read by ChangeState right after the pre-change event. Nothing in this
        /// class sets it back to true after a veto.
        /// </summary>
        public bool LayerStateCanBeChanged
        {
            get { return bStateCanBeChanged; }
            set { bStateCanBeChanged = value;}
        }

        /// <summary>
        /// Lets outside code raise or clear bChangingState. While it is true, both click handlers
        /// ignore clicks.
        /// </summary>
        public bool LayerStateBeChanging
        {
            get { return bChangingState;}
            set { bChangingState = value;}
        }
        bool bStateCanBeChanged = true;
    }
}
