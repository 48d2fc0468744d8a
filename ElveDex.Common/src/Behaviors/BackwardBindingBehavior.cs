/*
 * Pushes a dependency property value of the attached element into a property of its DataContext,
 * the reverse direction of a normal binding. On attach, SourcePath names a dependency property of
 * the element, which is resolved by reflection to its static field and then watched. Each change
 * of that value, and each DataContext change, copies the element's current value into the
 * DataContext property named by TargetPath. FindDependencyProperty runs only from OnAttached, so
 * the source is resolved once per attach.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
  public class BackwardBindingBehavior : Behavior<FrameworkElement>
  {
    public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
      "SourcePath",
      typeof(string),
      typeof(BackwardBindingBehavior));

    public static readonly DependencyProperty TargetPathProperty = DependencyProperty.Register(
      "TargetPath",
      typeof(string),
      typeof(BackwardBindingBehavior));

    /// <summary>
    /// Resolved from SourcePath in FindDependencyProperty and read by SetValue each time a copy
    /// runs.
    /// </summary>
    private DependencyProperty sourceProperty;
    private DependencyPropertyWatcher<object> watcher;

    public string SourcePath
    {
      get
      {
        return (string)this.GetValue(SourceProperty);
      }

      set
      {
        this.SetValue(SourceProperty, value);
      }
    }

    public string TargetPath
    {
      get
      {
        return (string)this.GetValue(TargetPathProperty);
      }

      set
      {
        this.SetValue(TargetPathProperty, value);
      }
    }

    protected override void OnAttached()
    {
      this.AssociatedObject.DataContextChanged += this.OnAssociatedObjectDataContextChanged;
      // SourcePath must already be set at this point; with a null or blank path nothing is
      // resolved or watched.
      this.FindDependencyProperty(this.SourcePath);
    }

    protected override void OnDetaching()
    {
      this.AssociatedObject.DataContextChanged -= this.OnAssociatedObjectDataContextChanged;

      // The watcher exists only if FindDependencyProperty resolved a source path.
      if (this.watcher != null)
      {
        this.watcher.StopWatching();
      }
    }

    private void SetValue()
    {
      // Looks up TargetPath as a public property on the runtime type of the DataContext and
      // assigns it the element's current source value; a null DataContext skips the copy.
      if (AssociatedObject.DataContext != null)
      {
        AssociatedObject.DataContext.GetType()
                        .GetProperty(this.TargetPath)
                        .SetValue(AssociatedObject.DataContext, this.AssociatedObject.GetValue(this.sourceProperty), null);
      }
    }

    private void FindDependencyProperty(string name)
    {
      if (this.AssociatedObject != null && !String.IsNullOrWhiteSpace(name))
      {
        // For SourcePath "Text" this looks up a public static field named TextProperty;
        // FlattenHierarchy also finds fields declared on base classes such as FrameworkElement.
        var field = this.AssociatedObject.GetType().GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
        if (field == null)
        {
          throw new InvalidOperationException(String.Format("Cannot find dependency property\"{0}\" in type \"{1}\".", name, this.AssociatedType.FullName));
        }

        // The field holds the DependencyProperty identifier; because the field is static, the
        // instance argument plays no part.
        this.sourceProperty = (DependencyProperty)field.GetValue(this.AssociatedObject);
        this.watcher = new DependencyPropertyWatcher<object>(this.AssociatedObject, this.sourceProperty);
        this.watcher.ValueChanged += this.OnSourceChanged;
      }
    }

    private void OnSourceChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.SetValue();
    }

    private void OnAssociatedObjectDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this.SetValue();
    }
  }
}
