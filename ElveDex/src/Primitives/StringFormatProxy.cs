/*
 * WPF element that exposes a formatted string through the bindable Result property. Setting
 * StringFormat or Value runs DataChanged, which writes String.Format(StringFormat, Value) into
 * Result. Result has no change callback, so setting it directly is not recomputed until one of the
 * two inputs changes again.
 */
using System;
using System.Windows;

namespace ElveDex.Primitives
{
    public class StringFormatProxy : FrameworkElement
    {
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register("StringFormat", typeof (string), typeof (StringFormatProxy),
                new PropertyMetadata("{0}", DataChanged));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof (object), typeof (StringFormatProxy), new PropertyMetadata("{0}", DataChanged));

        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register(
            "Result", typeof (string), typeof (StringFormatProxy), new PropertyMetadata(null));

        public string StringFormat
        {
            get { return (string) GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the new value differs from the old one.
        /// </summary>
        private static void DataChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var proxy = sender as StringFormatProxy;
            if (proxy != null)
                proxy.Result = String.Format(proxy.StringFormat, proxy.Value);
        }

        public string Result
        {
            get { return (string) GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }
    }
}
