/*
 * Code-behind for the settings window: the view model is passed to the base window, then the XAML
 * is loaded.
 */
using ElveDex.Camera.Alverel.ViewModels;
using ElveDex.Common.Controls;

namespace ElveDex.Camera.Alverel.Views
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml.
    /// </summary>
    internal partial class SettingsWindow : ModernWindowBorderless
    {
        public SettingsWindow(SettingsWindowViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
