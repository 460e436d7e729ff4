/*
 * Gives CommandSource items a named collection type that adds no members to the base collection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    public class CommandSourceCollection : System.Collections.ObjectModel.Collection<CommandSource>
    {
    }
}
