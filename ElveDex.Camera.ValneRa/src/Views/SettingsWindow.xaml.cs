/*
 * Code-behind for the borderless camera settings window; its constructor hands the supplied view
 * model to the base window before loading the XAML.
 */
using ElveDex.Camera.ValneRa.ViewModels;
using ElveDex.Common.Controls;

namespace ElveDex.Camera.ValneRa.Views
{
    /// <summary>
    /// Interaction logic for SettingsWindow
    /// </summary>
    internal partial class SettingsWindow : ModernWindowBorderless
    {
        public SettingsWindow(SettingsWindowViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
