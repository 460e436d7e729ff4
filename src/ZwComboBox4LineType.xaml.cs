/*
 * A line-type combo box built on ComboBoxBase, whose button and inner ListBox are handled here.
 * Pressing the button sets m_bIsEditButtonClicked; the click then closes the drop-down and raises
 * DataUpdateEvent carrying a new LineTypeInfo. A selection in the inner ListBox is copied into the
 * combo's own SelectedIndex.
 */
namespace ZwRibbonControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ZwRibbonBase;

    public partial class ZwComboBox4LineType : ComboBoxBase
    {
        /// <summary>
        /// Static, so every instance shares 32 for height and 64 for width, read only through
        /// ItemHeight and ItemWidth.
        /// </summary>
        protected static int m_ItemHeight = 0x20;
        protected static int m_ItemWidth = 0x40;
        /// <summary>
        /// Registered with a null default; the constructor then sets "Other...".
        /// </summary>
        private static DependencyProperty BtnNameProperty = DependencyProperty.Register("BtnName", typeof(string), typeof(ZwComboBox4LineType), new FrameworkPropertyMetadata(null));
        public bool m_bIsEditButtonClicked;

        public ZwComboBox4LineType()
        {
            this.InitializeComponent();
            this.BtnName = "Other...";
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive a newly constructed LineTypeInfo with no values set here.
            LineTypeInfo eventParam = new LineTypeInfo();
            ZwWpfEventArgs updateArgs = new ZwWpfEventArgs(eventParam);
            base.IsDropDownOpen = false;
            base.RaiseEvent(EnumEvent.DataUpdateEvent, updateArgs);
            // Marking Click handled stops it bubbling past this control.
            e.Handled = true;
        }

        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set on preview, before Click runs; nothing clears it again.
            this.m_bIsEditButtonClicked = true;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For example, picking the third row of the inner list sets SelectedIndex to 2.
            base.SelectedIndex = (e.Source as ListBox).SelectedIndex;
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        public string BtnName
        {
            get
            {
                return (string) base.GetValue(BtnNameProperty);
            }
            set
            {
                base.SetValue(BtnNameProperty, value);
            }
        }

        public int ItemHeight
        {
            get
            {
                return m_ItemHeight;
            }
        }

        public int ItemWidth
        {
            get
            {
                return m_ItemWidth;
            }
        }
    }
}
