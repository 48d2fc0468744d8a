// Stand-in for Catel's UserControl (Catel.Windows.Controls): a WPF user control whose data
// context is its view model. Its content gets that view model only when the control loads, after
// layout has applied the templates of the controls within, and the view model is initialized then.
namespace Catel.Windows.Controls
{
    using System.Windows;
    using System.Windows.Data;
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
                // From now on the content follows the control's data context.
                (Content as FrameworkElement)?.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });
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

        /// <summary>
        /// Content set before the control loads has no data context until then.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            var content = newContent as FrameworkElement;
            if (content != null && !IsLoaded)
            {
                content.DataContext = null;
            }

            base.OnContentChanged(oldContent, newContent);
        }
    }
}
