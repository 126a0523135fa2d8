using System.Windows;

// Theme styles (Themes/Generic.xaml) are looked up in this assembly; there are no
// theme-specific dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
