/*
 * Chooses the DataTemplate for a DocumentationModel item. Integer and float parameters get
 * NumericParameterTemplate, and every other parameter type gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Basler.Pylon.Controls.Common;

namespace Basler.Pylon.Controls.WPF.Converters
{
    public class DocumentationParameterDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate NumericParameterTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var documentationModel = item as DocumentationModel;
            if (documentationModel != null)
            {
                switch (documentationModel.Type)
                {
                    // Both numeric types share one template; adding another numeric type means
                    // adding another case label here.
                    case ParameterPropertyEnums.ParameterType.Integer:
                    case ParameterPropertyEnums.ParameterType.Float:
                        return this.NumericParameterTemplate;
                    default:
                        return this.DefaultTemplate;
                }
            }
            // Items of any other class fall through to the base selector, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
