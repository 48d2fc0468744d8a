/*
 * Borderless window for snapshot settings, handing its view model to the base window.
 */
namespace ElveDex.Camera.UI.Views
{
    using ElveDex.Camera.UI.ViewModels;
    using ElveDex.Common.Controls;

    public partial class SnapshotSettingsView : ModernWindowBorderless
    {
        public SnapshotSettingsView(SnapshotSettingsViewModel viewModel)
            : base(viewModel)
        {
            this.InitializeComponent();
        }
    }
}
