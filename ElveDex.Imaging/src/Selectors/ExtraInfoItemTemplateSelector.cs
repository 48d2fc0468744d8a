/*
 * Picks a WPF data template by the item's exact runtime type from the Templates dictionary,
 * returning null for a null or unmapped item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ElveDex.Imaging.Selectors
{
  public class ExtraInfoItemTemplateSelector : DataTemplateSelector
  {
    public ExtraInfoItemTemplateSelector(){
      Templates = new Dictionary<Type, DataTemplate>();
    }

    public Dictionary<Type, DataTemplate> Templates { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container){
      if (item == null)
        return null;

      DataTemplate result;
      // The lookup matches the exact type only, so a subclass of a mapped type gets no template
      // without its own entry.
      if (!Templates.TryGetValue(item.GetType(), out result))
        return null;

      return result;
    }
  }
}
