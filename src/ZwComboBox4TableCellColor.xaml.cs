using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using System.Windows.Controls.Primitives;
using ZwRibbonBase;
using System.Windows.Interop;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// 颜色组合框
    /// </summary>
    public partial class ZwComboBox4TableCellColor : ComboBoxBase
    {
        //按钮对应的控件名称
        private static DependencyProperty BtnNameProperty
            = DependencyProperty.Register("BtnName", typeof(string), typeof(ZwComboBox4TableCellColor),
            new FrameworkPropertyMetadata(null));

        public string BtnName
        {
            // BtnName is stored in a dependency property, so it can be set from XAML styles and
            // bindings; it is null until assigned.
            get { return (string)GetValue(BtnNameProperty); }
            set { SetValue(BtnNameProperty, value); }
        }

        /// <summary>
        /// The button under the list closes it and hands the selected colour to the owner
        /// through DataUpdateEvent, as ZwComboBox4LineType does for its edit button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            IsDropDownOpen = false;
            RaiseEvent(EnumEvent.DataUpdateEvent, new ZwWpfEventArgs(SelectedItem));
            e.Handled = true;
        }

        public ZwComboBox4TableCellColor()
        {
            InitializeComponent();
        }

        #region 处理消息
        /// <summary>
        /// No message is handled here; every message goes straight to the base combo box.
        /// </summary>
        public override void OnMessage(ZwRibbonBase.MsgType nId, object wParam, object lParam)
        {
            base.OnMessage(nId, wParam, lParam);
        }
        #endregion
    }

}
