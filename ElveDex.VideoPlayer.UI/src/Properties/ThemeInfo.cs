using System.Windows;

// Generic.xaml of this assembly holds the default style of CustomMediaElement; there are no
// per-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
