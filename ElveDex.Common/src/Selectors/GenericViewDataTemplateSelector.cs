/*
 * Picks a DataTemplate for a view model by asking Catel's view locator for its view type, then
 * builds a one-element template for that view from a XAML string.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Catel.IoC;
using Catel.MVVM;

namespace ElveDex.Common.Selectors
{
    public class GenericViewDataTemplateSelector : DataTemplateSelector
    {
        private const string Template = "<DataTemplate><temp:{0} /></DataTemplate>";

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
            {
                return null;
            }

            var viewType = ServiceLocator.Default.ResolveType<IViewLocator>().ResolveView(item.GetType());
            if (viewType == null)
            {
                return null;
            }

            var assemblyFullName = viewType.Assembly.FullName;
            var viewTypeNamespace = viewType.Namespace;
            // For a view class PersonView in namespace Views, the parsed markup is
            // <DataTemplate><temp:PersonView /></DataTemplate> with temp mapped to Views in the
            // view's assembly; a new template is parsed on every call.
            string reference = string.Format("clr-namespace:{0};assembly={1}", viewTypeNamespace, assemblyFullName);

            ParserContext pc = new ParserContext();
            pc.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            pc.XmlnsDictionary.Add("temp", reference);

            return (DataTemplate)XamlReader.Parse(string.Format(Template, viewType.Name), pc);
        }
    }
}
