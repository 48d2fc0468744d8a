/*
 * Borderless preferences window that receives its view model through the constructor and passes it
 * to the base class before the XAML is initialized.
 */
namespace ElveDex.Imaging.UI.Views
{
    using ElveDex.Common.Controls;
    using UI.ViewModels;

    /// <summary>
    /// Interaction logic for DefaultAppearancePreferencesView.xaml
    /// </summary>
    public partial class DefaultAppearancePreferencesView : ModernWindowBorderless
    {
        public DefaultAppearancePreferencesView(DefaultAppearancePreferencesViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
        }
    }
}
