namespace ZwRibbonControls
{
    /// <summary>
    /// Visual style drop-down: its owner fills it with the drawing's visual styles
    /// (ZwShadeModeComboInfo, shown by image and name) on MSG_VS_Changed and runs the chosen
    /// one's command.
    /// </summary>
    public class ZwCmb4VisualStyle : ComboBoxBase
    {
        public ZwCmb4VisualStyle()
        {
            this.MaxDropDownHeight = 310;
            this.SetResourceReference(ItemTemplateProperty, ZwComboBoxWithButton.ImageItemKey);
        }
    }
}
