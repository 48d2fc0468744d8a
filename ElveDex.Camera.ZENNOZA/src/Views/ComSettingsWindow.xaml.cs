/*
 * Code-behind for a borderless window: it passes its ComSettingsWindowViewModel to the base
 * window, then loads its XAML content.
 */
using System.Windows;
using Catel.MVVM;
using ElveDex.Camera.ZENNOZA.ViewModels;
using ElveDex.Common.Controls;

namespace ElveDex.Camera.ZENNOZA.Views
{
    internal partial class ComSettingsWindow : ModernWindowBorderless
    {
        public ComSettingsWindow(ComSettingsWindowViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
