using System.Windows;

// Generic theme resources (Themes/Generic.xaml: NumericSpinnerControl's default style and the
// shared drop-down templates) live in this assembly; there are no per-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
