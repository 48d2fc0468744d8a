using System.Windows;

// Generic.xaml of this assembly holds the default styles of its controls; there are no
// per-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
