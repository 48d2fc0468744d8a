/*
 * Chooses a WPF data template for a recent-items entry by casting it to RecentType: File gets the
 * images template and Folder the folders template, and null or any other value falls back to
 * DefaultTemplate or, when that is unset, to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.UI.Selectors
{
    public class RecentItemsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RecentImagesTemplate { get; set; }
        public DataTemplate RecentFoldersTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // This is an unboxing cast, so a non-null item that is not a boxed RecentType
                // throws InvalidCastException.
                switch ((RecentType) item)
                {
                    case RecentType.File:
                        return RecentImagesTemplate;
                    case RecentType.Folder:
                        return RecentFoldersTemplate;
                }
            }
            return DefaultTemplate ?? base.SelectTemplate(item, container);
        }
    }
}
