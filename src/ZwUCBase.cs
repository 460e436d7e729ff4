using System.Windows.Controls;

namespace ZwRibbonControls
{
    /// <summary>
    /// Base of the panes of the Customize-User-Interface dialog.
    /// </summary>
    public class ZwUCBase : UserControl
    {
        /// <summary>
        /// The dialog (CuiMainWnd) that holds this pane; it sets this before any event reaches the
        /// pane.
        /// </summary>
        public UserControl parentUC { get; set; }
    }
}
