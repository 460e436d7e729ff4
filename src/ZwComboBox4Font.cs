namespace ZwRibbonControls
{
    /// <summary>
    /// Text style drop-down: entries (FontMetaInfo) show a sample of their font and their name;
    /// the button at the foot of the list asks the owner for the text style manager.
    /// </summary>
    public class ZwComboBox4Font : ZwComboBoxWithButton
    {
        public ZwComboBox4Font()
            : base("Manage Text Styles...")
        {
            this.SetResourceReference(ItemTemplateProperty, ImageItemKey);
        }
    }
}
