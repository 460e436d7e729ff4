namespace ZwRibbonControls
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Picks one of two images by a bool; the layer drop-down shows its on, frozen and locked
    /// states with it.
    /// </summary>
    public class BoolImageConverter : IValueConverter
    {
        public ImageSource TrueImage { get; set; }

        public ImageSource FalseImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? this.TrueImage : this.FalseImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
