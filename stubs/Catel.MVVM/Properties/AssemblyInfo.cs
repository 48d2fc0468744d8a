// Stand-in for Catel's XAML namespace mapping: "http://catel.codeplex.com" names the stub's view namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://catel.codeplex.com", "Catel.MVVM")]
[assembly: XmlnsDefinition("http://catel.codeplex.com", "Catel.MVVM.Converters")]
[assembly: XmlnsDefinition("http://catel.codeplex.com", "Catel.Windows")]
[assembly: XmlnsDefinition("http://catel.codeplex.com", "Catel.Windows.Controls")]
[assembly: XmlnsDefinition("http://catel.codeplex.com", "Catel.Windows.Data")]
[assembly: XmlnsPrefix("http://catel.codeplex.com", "catel")]
