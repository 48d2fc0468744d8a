using System.Windows;

// Generic.xaml of this assembly holds the default style of the image editor; there are no
// per-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
