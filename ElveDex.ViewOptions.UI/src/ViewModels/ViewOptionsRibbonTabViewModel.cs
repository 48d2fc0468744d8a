/*
 * Supplies the ribbon tab for view options: a localized title, a fixed collection of group view
 * models for views and zoom, and a bindable Visibility. Both groups get the same shared command
 * service, so they pick up commands that other parts publish under shared keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;

using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;

using ElveDex.Common.Services;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.ViewModels;

namespace ElveDex.ViewOptions.UI.ViewModels
{
    public class ViewOptionsRibbonTabViewModel : ViewModelBase, IRibbonTabViewModel
    {
        private IList<object> groups;

        public ViewOptionsRibbonTabViewModel(ISharedCommandService sharedCommandService, IShellService shellService)
        {
            // The title comes from the language service resolved through the default service
            // locator, not from an injected parameter, and uses the current UI culture.
            Title = ServiceLocator.Default.ResolveType<ILanguageService>().GetString("ElveDex.ViewOptions.UI:OptionsRibbonTab:TabView", CultureInfo.CurrentUICulture);
            Groups = new ObservableCollection<object>
                         {
                             new ViewsGroupViewModel(sharedCommandService),
                             new ZoomGroupViewModel(sharedCommandService)
                         };
        }

        public IList<object> Groups
        {
            get
            {
                return groups;
            }

            private set
            {
                // Assigning the same collection instance raises no change notification.
                if (Equals(value, groups))
                {
                    return;
                }

                groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        public Visibility Visibility
        {
            get { return GetValue<Visibility>(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public static readonly PropertyData VisibilityProperty = RegisterProperty("Visibility", typeof (Visibility));
    }
}
