/*
 * Wraps one value of type T in a dependency property so that XAML bindings can set it. Each change
 * that the property system reports becomes a ValueChanged event that carries the old and the new
 * value.
 */
using System;
using System.Windows;

namespace ElveDex.Imaging.Controls
{
    /// <summary>
    /// Holds a bound value and reports each change of it with the old and the new value.
    /// </summary>
    public class BindingProxy<T> : DependencyObject
    {
        /// <summary>
        /// The value starts as default(T). The callback runs only when the stored value actually
        /// changes, so setting the same value again raises no event.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(T), typeof(BindingProxy<T>), new PropertyMetadata(default(T), OnValueChanged));

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public T Value
        {
            get { return (T)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var proxy = (BindingProxy<T>)d;
            // When no handler is attached, the null-conditional call raises nothing.
            proxy.ValueChanged?.Invoke(proxy, new ValueChangedEventArgs((T)e.OldValue, (T)e.NewValue));
        }

        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(T oldValue, T newValue)
            {
                this.OldValue = oldValue;
                this.NewValue = newValue;
            }

            public T OldValue { get; private set; }

            public T NewValue { get; private set; }
        }
    }
}
