/*
 * Chooses a WPF data template for an export item by casting it to ExportType: Word and Excel get
 * their own templates, and null or any other value falls back to DefaultTemplate or, when that is
 * unset, to the base selector's choice.
 */
using System.Windows;
using System.Windows.Controls;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.UI.Selectors
{
    public class ExportDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ExportToWordTemplate { get; set; }
        public DataTemplate ExportToExcelTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // This is an unboxing cast, so a non-null item that is not a boxed ExportType,
                // such as a string, throws InvalidCastException instead of falling through.
                switch ((ExportType)item)
                {
                    case ExportType.Word:
                        return ExportToWordTemplate;
                    case ExportType.Excel:
                        return ExportToExcelTemplate;
                }
            }
            return DefaultTemplate ?? base.SelectTemplate(item, container);
        }
    }
}
