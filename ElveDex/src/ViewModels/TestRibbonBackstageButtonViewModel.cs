/*
 * Sample backstage button with a fixed title. It is always enabled and visible, has no command
 * parameter, and its command shows a message box.
 */
using Catel.MVVM;

using System.Windows;
using System.Windows.Input;
using ElveDex.Common.ViewModels;

namespace ElveDex.ViewModels
{
    public class TestRibbonBackstageButtonViewModel : ViewModelBase, IRibbonBackstageButtonViewModel
    {
        public TestRibbonBackstageButtonViewModel()
        {
            this.Title = "Hello, world!";
            // The null second argument leaves the command without a can-execute check.
            this.Command = new Command(() => MessageBox.Show("Hello, world!"), null);
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public bool IsVisible
        {
            get
            { return true; }
        }

        public ICommand Command { get; private set; }

        public object CommandParameter
        {
            get { return null; }
        }
    }
}
