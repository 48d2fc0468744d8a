// Stands in for Xceed.Wpf.Toolkit's AutoSelectTextBox: a TextBox that selects all of its text when
// it gets keyboard focus.
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class AutoSelectTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }
    }
}
