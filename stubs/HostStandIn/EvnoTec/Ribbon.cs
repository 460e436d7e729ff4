// Part of the stand-in for the host CAD program.
namespace EvnoTec.Controls.ZwRibbon
{
    // The host's ribbon classes: Microsoft's ribbon, whose default styles they inherit.

    public class Ribbon : System.Windows.Controls.Ribbon.Ribbon
    {
        /// <summary>True when the program shows its classic menus instead of the ribbon.</summary>
        public bool ZwIsClassic { get; set; }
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
