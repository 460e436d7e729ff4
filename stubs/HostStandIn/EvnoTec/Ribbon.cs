// Part of the stand-in for the host CAD program.
namespace EvnoTec.Controls.ZwRibbon
{
    // The host's ribbon classes: Microsoft's ribbon, whose default styles they inherit.

    public class Ribbon : System.Windows.Controls.Ribbon.Ribbon
    {
        /// <summary>True when the program shows its classic menus instead of the ribbon.</summary>
        public bool ZwIsClassic { get; set; }

        /// <summary>
        /// Lays the template out as the host's ribbon has it: the application menu button in the
        /// top-left corner of the caption row, the quick access toolbar and title after it, and the
        /// tab headers in the row below.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            System.Windows.UIElement appMenu = GetTemplateChild("applicationMenu") as System.Windows.UIElement;
            System.Windows.FrameworkElement titlePanel = GetTemplateChild("PART_TitlePanel") as System.Windows.FrameworkElement;
            if (appMenu == null || titlePanel == null || !(titlePanel.Parent is System.Windows.UIElement))
                return;
            System.Windows.UIElement captionRow = (System.Windows.UIElement)titlePanel.Parent;
            System.Windows.Controls.Grid.SetRow(appMenu, 0);
            System.Windows.Controls.Grid.SetColumn(captionRow, 1);
            System.Windows.Controls.Grid.SetColumnSpan(captionRow, 2);
        }
    }

    public class RibbonTab : System.Windows.Controls.Ribbon.RibbonTab
    {
    }

    public class RibbonGroup : System.Windows.Controls.Ribbon.RibbonGroup
    {
    }

    public class RibbonButton : System.Windows.Controls.Ribbon.RibbonButton
    {
    }

    public class RibbonSplitButton : System.Windows.Controls.Ribbon.RibbonSplitButton
    {
    }

    public class RibbonToggleButton : System.Windows.Controls.Ribbon.RibbonToggleButton
    {
    }

    public class RibbonMenuItem : System.Windows.Controls.Ribbon.RibbonMenuItem
    {
    }

    public class RibbonApplicationMenuItem : System.Windows.Controls.Ribbon.RibbonApplicationMenuItem
    {
    }

    public class RibbonContextualTabGroup : System.Windows.Controls.Ribbon.RibbonContextualTabGroup
    {
    }
}
