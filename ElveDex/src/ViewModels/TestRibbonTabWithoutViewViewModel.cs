using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.ViewModels;

namespace ElveDex.ViewModels
{
    public class TestRibbonTabWithoutViewViewModel : ViewModelBase, IRibbonTabViewModel
    {
        private IList<object> groups;
        public TestRibbonTabWithoutViewViewModel()
        {
            this.Title = "My title";
            // Holds one group without a view and one plain group, in that order.
            this.Groups = new ObservableCollection<object>
            {
                new TestGroupWithoutViewViewModel(),
                new TestGroupViewModel()
            };
        }

        public IList<object> Groups
        {
            get
            {
                return this.groups;
            }

            // A change is raised only when a different list instance is assigned. Items added to
            // the ObservableCollection notify on their own.
            private set
            {
                if (Equals(value, this.groups))
                {
                    return;
                }

                this.groups = value;
                this.RaisePropertyChanged("Groups");
            }
        }

        /// <summary>
        /// Register the Visibility property so it is known in the class.
        /// </summary>
        public static readonly PropertyData VisibilityProperty = RegisterProperty("Visibility", typeof(Visibility));

        /// <summary>
        /// Gets or sets the value of the Visibility property. This is a dependency property.
        /// </summary>
        public Visibility Visibility
        {
            get { return GetValue<Visibility>(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

    }
}
