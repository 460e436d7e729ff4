/*
 * Defines a ComboBoxBase-derived control whose content is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ZwRibbonBase;
using ZwRibbonSupport;

namespace ZwRibbonControls
{
    /// <summary>
    /// ZwComboBoxIcon.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZwComboBoxIcon : ComboBoxBase, IComponentConnector
    {
        public ZwComboBoxIcon()
        {
            // Without this call, the XAML-declared content and named elements are never created.
            this.InitializeComponent();
        }
    }
}
