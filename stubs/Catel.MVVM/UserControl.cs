// Stand-in for Catel's UserControl (Catel.Windows.Controls): a WPF user control whose data
// context is its view model, initialized when the control loads.
namespace Catel.Windows.Controls
{
    using Catel.MVVM;

    public class UserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Whether new controls skip looking for an info bar to show their messages in; held only.
        /// </summary>
        public static bool DefaultSkipSearchingForInfoBarMessageControlValue { get; set; }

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

        /// <summary>
        /// A null view model leaves the data context to the parent.
        /// </summary>
        public UserControl(IViewModel viewModel)
            : this()
        {
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
