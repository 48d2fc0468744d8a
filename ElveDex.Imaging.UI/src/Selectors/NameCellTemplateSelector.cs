/*
 * Returns the read-only name-cell template when the bound item is a string equal to "None",
 * ignoring case under the current culture, and the editable template for any other string, for a
 * non-string item or for null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ElveDex.Imaging.UI.Selectors
{
    public class NameCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NameCellTemplate { get; set; }
        public DataTemplate NameCellReadOnlyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var name = item as String;
            if (name != null)
                if (name.Equals("None", StringComparison.CurrentCultureIgnoreCase))
                {
                    return NameCellReadOnlyTemplate;
                }

            return NameCellTemplate;
        }
    }
}
