/*
 * An attached ICommand runs when a TextBox or ComboBox gains keyboard focus. Its parameter is the
 * IBaseItem that is the DataContext of the enclosing TreeViewItem. TextBoxes hook
 * GotKeyboardFocus, and ComboBoxes hook IsKeyboardFocusWithinChanged, which also fires when focus
 * moves onto an element inside the combo box. The command is run through CommandExtensions.Execute
 * with the control as target, so a RoutedCommand starts routing at that control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  public static class ValueFieldBehavior
  {
    public static readonly DependencyProperty CommandOnFocusProperty = DependencyProperty.RegisterAttached("CommandOnFocus", typeof(ICommand), typeof(ValueFieldBehavior), new PropertyMetadata(OnCommandOnFocusChanged));

    [AttachedPropertyBrowsableForType(typeof(UIElement))]
    public static ICommand GetCommandOnFocus(UIElement target)
    {
      return (ICommand)target.GetValue(CommandOnFocusProperty);
    }

    public static void SetCommandOnFocus(UIElement target, ICommand value)
    {
      target.SetValue(CommandOnFocusProperty, value);
    }

    /// <summary>
    /// Removing before adding leaves exactly one subscription per control, however often the
    /// command is reassigned. Elements other than TextBox and ComboBox get no handler.
    /// </summary>
    static void OnCommandOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var textBox = d as TextBox;
      if (textBox != null)
      {
        textBox.GotKeyboardFocus -= CallCommandOnFocus;
        textBox.GotKeyboardFocus += CallCommandOnFocus;
      }

      var comboBox = d as ComboBox;
      if (comboBox != null)
      {
        comboBox.IsKeyboardFocusWithinChanged -= ComboBoxOnIsKeyboardFocusWithinChanged;
        comboBox.IsKeyboardFocusWithinChanged += ComboBoxOnIsKeyboardFocusWithinChanged;
      }
    }

    /// <summary>
    /// Only the change into having focus within triggers the command; losing focus returns early.
    /// </summary>
    static void ComboBoxOnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
      if (!(bool)args.NewValue)
      {
        return;
      }
      
      CallCommandOnFocus((UIElement)sender);
    }

    /// <summary>
    /// Runs the command first, then calls Focus on the control that raised the event.
    /// </summary>
    static void CallCommandOnFocus(object sender, RoutedEventArgs e)
    {
      CallCommandOnFocus((UIElement)sender);
      ((UIElement)sender).Focus();
    }

    /// <summary>
    /// Does nothing unless the sender is a TextBox or ComboBox, FindParent locates a TreeViewItem
    /// above it, and that item's DataContext is an IBaseItem.
    /// </summary>
    static void CallCommandOnFocus(UIElement sender)
    {
      if (sender == null)
      {
        return;
      }

      if (!(sender is TextBox) && !(sender is ComboBox))
      {
        return;
      }

      var treeViewItem = sender.FindParent<TreeViewItem>();
      if (treeViewItem == null)
      {
        return;
      }

      var item = treeViewItem.DataContext as IBaseItem;
      if (item == null)
      {
        return;
      }

      GetCommandOnFocus(sender).Execute(item, sender);
    }
  }
}
