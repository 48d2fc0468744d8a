// Stands in for FirstFloor.ModernUI's ModernWindow: a plain WPF Window, without the Modern UI
// chrome, menu links or content frame.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernWindow : Window
    {
    }
}
