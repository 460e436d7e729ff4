namespace ZwRibbonControls
{
    /// <summary>
    /// Workspace switch of the quick access toolbar: its owner fills it with the workspace
    /// configurations (ZwWorkSpaceConfig, shown by name) on UPDATE_WORKSPACELIST and switches
    /// the ribbon when one is chosen while CanSendMsg is set.
    /// </summary>
    public class ZwComboBoxWorkSpace : ComboBoxBase
    {
        public ZwComboBoxWorkSpace()
        {
            this.MaxDropDownHeight = 310;
        }
    }
}
