namespace ZwRibbonControls
{
    using System.Windows;
    using System.Windows.Controls;
    using ZwRibbonBase;

    /// <summary>
    /// Plain ribbon drop-down (text height, dimension, table and multileader style); the owner
    /// tells the instances apart by Tag and fills them with entries shown by their text.
    /// </summary>
    public class ZwComboBox : ComboBoxBase
    {
        public ZwComboBox()
        {
            this.MaxDropDownHeight = 310;
        }
    }

    /// <summary>
    /// Drop-down whose list ends in a button named by BtnName (Themes/Generic.xaml,
    /// CmbWithButton): the button closes the list and raises DataUpdateEvent, so the owner can
    /// open the host's dialog for more values.
    /// </summary>
    public class ZwComboBoxWithButton : ComboBoxBase
    {
        public static readonly ComponentResourceKey CmbWithButtonKey = new ComponentResourceKey(typeof(ComboBoxBase), "CmbWithButton");
        public static readonly ComponentResourceKey ColorItemKey = new ComponentResourceKey(typeof(ComboBoxBase), "ColorItem");
        public static readonly ComponentResourceKey LineWeightItemKey = new ComponentResourceKey(typeof(ComboBoxBase), "LineWeightItem");
        public static readonly ComponentResourceKey ImageItemKey = new ComponentResourceKey(typeof(ComboBoxBase), "ImageItem");

        public static readonly DependencyProperty BtnNameProperty = DependencyProperty.Register("BtnName", typeof(string), typeof(ZwComboBoxWithButton), new FrameworkPropertyMetadata(null));

        public ZwComboBoxWithButton(string sBtnName)
        {
            this.BtnName = sBtnName;
            this.MaxDropDownHeight = 310;
            this.SetResourceReference(TemplateProperty, CmbWithButtonKey);
            // The foot button is the only Button in the template (the opener is a ToggleButton).
            this.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
        }

        public string BtnName
        {
            get { return (string)this.GetValue(BtnNameProperty); }
            set { this.SetValue(BtnNameProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is Button))
            {
                return;
            }
            this.IsDropDownOpen = false;
            this.RaiseEvent(EnumEvent.DataUpdateEvent, new ZwWpfEventArgs(this.SelectedItem));
            e.Handled = true;
        }
    }
}
