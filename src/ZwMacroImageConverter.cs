using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using ZwRibbonBase;

namespace ZwRibbonControls
{
    /// <summary>
    /// Gives a command (ZwMenuMacro) list item its small image from the resource centre, or the
    /// shared placeholder image when the resource has none.
    /// </summary>
    public class ZwMacroImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ZwMenuMacro m = value as ZwMenuMacro;
            if (m == null || m.Macro == null)
                return null;
            ImageSource img = null;
            if (!string.IsNullOrEmpty(m.Macro.sSmallImage))
                img = ZwWpfHelp.m_ResCenter.GetResource(m.Macro.sSmallImage, EnumResourceType.Resource_icon) as ImageSource;
            return img != null ? img : ZwWpfHelp.G_TempImage as ImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
