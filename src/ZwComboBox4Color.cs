namespace ZwRibbonControls
{
    /// <summary>
    /// Colour drop-down: entries (LayerMetaInfo) show a swatch and their name; the button at the
    /// foot of the list asks the owner for the colour dialog (DataUpdateEvent).
    /// </summary>
    public class ZwComboBox4Color : ZwComboBoxWithButton
    {
        public ZwComboBox4Color()
            : base("More Colors...")
        {
            this.SetResourceReference(ItemTemplateProperty, ColorItemKey);
        }
    }
}
