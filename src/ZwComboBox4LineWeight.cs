namespace ZwRibbonControls
{
    /// <summary>
    /// Line weight drop-down: entries (LineWeightInfo) show a line of their weight and their
    /// name; the button at the foot of the list asks the owner for the line weight settings.
    /// </summary>
    public class ZwComboBox4LineWeight : ZwComboBoxWithButton
    {
        public ZwComboBox4LineWeight()
            : base("Lineweight Settings...")
        {
            this.SetResourceReference(ItemTemplateProperty, LineWeightItemKey);
        }
    }
}
