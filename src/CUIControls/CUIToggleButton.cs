using System.Windows.Controls.Primitives;
using ZwRibbonBase;

namespace ZwRibbonControls.CUIControls
{
    /// <summary>
    /// The plain toggle wrapper of a ribbon element (objData): checking it announces the element
    /// with RIBBONBUTTON_SELECTD, which UCCommand receives.
    /// </summary>
    public class CUIToggleButton : ToggleButton
    {
        public object objData { get; set; }

        protected override void OnChecked(System.Windows.RoutedEventArgs e)
        {
            base.OnChecked(e);
            ZwWpfHelp.m_MsgCenter.SendMessage(this, null, MsgType.RIBBONBUTTON_SELECTD, this, null);
        }
    }
}
