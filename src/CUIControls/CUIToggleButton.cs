using System.Windows.Controls.Primitives;

namespace ZwRibbonControls.CUIControls
{
    /// <summary>
    /// The plain toggle wrapper of a ribbon element (objData), which UCCommand tells apart from
    /// CUICustomToggleButton when a button is selected.
    /// </summary>
    public class CUIToggleButton : ToggleButton
    {
        public object objData { get; set; }
    }
}
