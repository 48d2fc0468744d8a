namespace ElveDex.Common
{
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// A class wrapping any DependencyProperty of any DependencyObject in a DependencyProperty object that can be watched for changes.
    /// </summary>
    /// <typeparam name="T">The type of the watched value.</typeparam>
    public sealed class DependencyPropertyWatcher<T> : DependencyObject
    {
        /// <summary>
        /// The DependencyProperty that allows watching a value on this DependencyObject.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(DependencyPropertyWatcher<T>), new PropertyMetadata(default(T), OnValueChanged));


        /// <summary>
        /// Initializes a new instance of the DependencyPropertyWatcher class.
        /// </summary>
        /// <param name="source">The DependencyObject instance to watch a property on.</param>
        /// <param name="property">The DependencyProperty to watch.</param>
        public DependencyPropertyWatcher(DependencyObject source, DependencyProperty property) : this(source, new PropertyPath(property))
        {
        }

        /// <summary>
        /// Initializes a new instance of the DependencyPropertyWatcher class.
        /// </summary>
        /// <param name="source">The DependencyObject instance to watch a property on.</param>
        /// <param name="propertyPath">The PropertyPath object that represents the property to watch.</param>
        public DependencyPropertyWatcher(DependencyObject source, string propertyPath, params object[] pathParameters) : this(source, new PropertyPath(propertyPath, pathParameters))
        {
        }

        /// <summary>
        /// Initializes a new instance of the DependencyPropertyWatcher class.
        /// </summary>
        /// <param name="source">The DependencyObject instance to watch a property on.</param>
        /// <param name="propertyPath">The PropertyPath object that represents the property to watch.</param>
        public DependencyPropertyWatcher(DependencyObject source, PropertyPath propertyPath)
        {
            // OneWay, so the watcher never writes to the source. Setting Value directly replaces
            // this binding and ends the watching.
            var binding = new Binding
            {

                Source = source,
                Path = propertyPath,
                Mode = BindingMode.OneWay
            };

            // Applying the binding reads the source value at once. If that value differs from
            // default(T), ValueChanged fires here, before any caller can subscribe.
            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        /// <summary>
        /// Gets or sets the value of the watched property.
        /// </summary>
        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Stops watching the value of the source property.
        /// </summary>
        public void StopWatching()
        {
            // Clearing the binding reverts Value to default(T). This raises ValueChanged once more
            // if the last value was different.
            BindingOperations.ClearBinding(this, ValueProperty);
        }

        /// <summary>
        /// Raised when the value of the watched property changes.
        /// </summary>
        public event DependencyPropertyChangedEventHandler ValueChanged;

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this type's ValueProperty, so the cast holds.
            // WPF calls it only when the new value differs from the old one.
            var watcher = (DependencyPropertyWatcher<T>) d;
            var handler = watcher.ValueChanged;
            if (handler != null)
                handler(watcher, e);
        }
    }
}
