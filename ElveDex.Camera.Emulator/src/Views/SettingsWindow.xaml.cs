/*
 * Code-behind for the emulator settings window, which passes its view model to the base window and
 * loads its XAML.
 */
using ElveDex.Camera.Emulator.ViewModels;
using ElveDex.Common.Controls;

namespace ElveDex.Camera.Emulator.Views
{
    internal partial class SettingsWindow : ModernWindowBorderless {
        public SettingsWindow(SettingsWindowViewModel viewModel)
            : base(viewModel) {
            InitializeComponent();
        }
    }
}
