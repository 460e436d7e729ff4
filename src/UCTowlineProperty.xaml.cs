using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Pane of a file's root node: the customization file's fields (its name, menu file name and
    /// path).
    /// </summary>
    public partial class UCTowlineProperty : ZwUCBase
    {
        public UCTowlineProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// data is the Tag of a root item, i.e. its file; anything else clears the pane.
        /// </summary>
        public void SetData(object data)
        {
            UCProperty.Clear(grid);
            ZwCUIFile file = data as ZwCUIFile;
            if (file == null)
            {
                return;
            }
            UCProperty.AddFields(grid, file, UCProperty.IsReadOnlyData(parentUC as CuiMainWnd, data));
        }

        public void UnInit()
        {
            UCProperty.Clear(grid);
        }
    }
}
