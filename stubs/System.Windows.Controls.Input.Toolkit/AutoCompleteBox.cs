// Stands in for the WPF Toolkit's AutoCompleteBox (System.Windows.Controls.Input.Toolkit): an
// editable combo box that raises Populating as text is typed and SelectionCommitted on a choice.
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public delegate void PopulatingEventHandler(object sender, PopulatingEventArgs e);

    /// <summary>
    /// These arguments have no Cancel, so a handler cannot hold the drop-down back and call
    /// PopulateComplete later, as the toolkit's arguments allow.
    /// </summary>
    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }
    }

    /// <summary>
    /// This class derives from ComboBox; the toolkit's AutoCompleteBox derives from Control and has
    /// its own text box and popup.
    /// </summary>
    public class AutoCompleteBox : ComboBox
    {
        public static readonly DependencyProperty MinimumPrefixLengthProperty = DependencyProperty.Register(
            "MinimumPrefixLength", typeof(int), typeof(AutoCompleteBox), new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            "SearchText", typeof(string), typeof(AutoCompleteBox), new FrameworkPropertyMetadata(string.Empty));

        public AutoCompleteBox()
        {
            IsEditable = true;
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        public event PopulatingEventHandler Populating;

        public event RoutedEventHandler SelectionCommitted;

        public int MinimumPrefixLength
        {
            get { return (int)GetValue(MinimumPrefixLengthProperty); }
            set { SetValue(MinimumPrefixLengthProperty, value); }
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            private set { SetValue(SearchTextProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null && SelectionCommitted != null)
                SelectionCommitted(this, new RoutedEventArgs());
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            SearchText = Text ?? string.Empty;
            if (SearchText.Length >= MinimumPrefixLength && Populating != null)
                Populating(this, new PopulatingEventArgs(SearchText));
        }
    }
}
