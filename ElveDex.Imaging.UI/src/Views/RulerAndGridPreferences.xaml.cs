using ElveDex.Imaging.UI.ViewModels;

namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for RulerAndGridPreferences.xaml
    /// </summary>
    public partial class RulerAndGridPreferences
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RulerAndGridPreferences"/> class.
        /// </summary>
        public RulerAndGridPreferences(RulerAndGridPreferencesViewModel viewModel) 
            :base(viewModel)
        {
            // There is no parameterless constructor, so this view can only be created in code with
            // a view model.
            this.InitializeComponent();
        }
    }
}
