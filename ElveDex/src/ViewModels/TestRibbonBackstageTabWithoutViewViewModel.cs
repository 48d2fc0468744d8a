using Catel.Data;
using Catel.MVVM;

namespace ElveDex.ViewModels
{
    public class TestRibbonBackstageTabWithoutViewViewModel : ViewModelBase
    {
        public TestRibbonBackstageTabWithoutViewViewModel()
        {
            this.Title = "My title";
        }

        /// <summary>
        /// Register the IsVisible property so it is known in the class.
        /// </summary>
        public static readonly PropertyData IsVisibleProperty = RegisterProperty<bool>("IsVisible", typeof(bool), true);

        /// <summary>
        /// Gets or sets the value of the IsVisible property. This is a dependency property.
        /// </summary>
        public bool IsVisible
        {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
    }
}
