namespace ZwRibbonControls
{
    /// <summary>
    /// Information pane of the dialog, shown alone for category nodes of the file tree.
    /// </summary>
    public partial class UCInfo : ZwUCBase
    {
        public UCInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets go of the dialog.
        /// </summary>
        public void UnInit()
        {
            parentUC = null;
        }
    }
}
