// Stand-in for Catel's UserControl (Catel.Windows.Controls): a WPF user control whose data
// context is its view model, initialized when the control loads.
namespace Catel.Windows.Controls
{
    using Catel.MVVM;

    public class UserControl : System.Windows.Controls.UserControl
    {
        public UserControl()
        {
            Loaded += async (sender, e) =>
            {
                var viewModel = DataContext as IViewModel;
                if (viewModel != null)
                {
                    await viewModel.InitializeViewModelAsync();
                }
            };
        }
    }
}
