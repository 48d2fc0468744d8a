namespace ElveDex.Camera.DS.Views
{
    using Catel.MVVM;
    using ElveDex.Camera.DS.ViewModels;
    using ElveDex.Common.Controls;

    /// <summary>
    /// Interaction logic for SettingsWindow.xaml.
    /// </summary>
    internal partial class SettingsWindow : ModernWindowBorderless
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsWindow" /> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public SettingsWindow(SettingsWindowViewModel viewModel)
            : base(viewModel)
        {
            // The view model is handed to the base constructor first, so it is already attached
            // when the XAML bindings are created.
            this.InitializeComponent();
        }
    }
}
