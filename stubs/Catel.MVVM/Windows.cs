// Stand-in for Catel's view plumbing (Catel.MVVM.Views, Catel.MVVM.Providers, Catel.Windows,
// Catel.Windows.Data): the view contract and the logic that ties a window to its view model.
namespace Catel.MVVM.Views
{
    using System;
    using System.ComponentModel;

    public interface IView : INotifyPropertyChanged
    {
        IViewModel ViewModel { get; }

        object DataContext { get; set; }

        object Tag { get; set; }

        bool IsEnabled { set; }

        event EventHandler<EventArgs> ViewModelChanged;

        event EventHandler<EventArgs> Loaded;

        event EventHandler<EventArgs> Unloaded;

        event EventHandler<DataContextChangedEventArgs> DataContextChanged;
    }

    public interface IViewModelContainer : INotifyPropertyChanged
    {
        IViewModel ViewModel { get; }

        event EventHandler<EventArgs> ViewModelChanged;
    }

    public class DataContextChangedEventArgs : EventArgs
    {
        public DataContextChangedEventArgs(object oldContext, object newContext)
        {
            OldContext = oldContext;
            NewContext = newContext;
        }

        public object OldContext { get; private set; }
        public object NewContext { get; private set; }
    }
}

namespace Catel.Windows
{
    using System.Windows;
    using System.Windows.Media;
    using Catel.MVVM.Views;

    public interface IDataWindow : IView
    {
    }

    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Walks up the logical tree, or the visual tree where an element has no logical parent,
        /// and returns the first ancestor of type T, or null.
        /// </summary>
        public static T FindLogicalOrVisualAncestorByType<T>(this DependencyObject startElement)
            where T : DependencyObject
        {
            var current = startElement;
            while (current != null)
            {
                var parent = LogicalTreeHelper.GetParent(current)
                    ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null);
                var found = parent as T;
                if (found != null)
                {
                    return found;
                }

                current = parent;
            }

            return null;
        }
    }
}

namespace Catel.Windows.Data
{
    using System.Windows;

    public static class DataContextChangedHelper
    {
        public static void AddDataContextChangedHandler(this FrameworkElement element, DependencyPropertyChangedEventHandler handler)
        {
            element.DataContextChanged += handler;
        }
    }
}

namespace Catel.MVVM.Providers
{
    using System;
    using System.Linq;
    using System.Windows;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM.Views;

    /// <summary>
    /// Shows the view model as the window's data context (one made by naming convention when the
    /// window has none), initializes it when the window loads and closes it when the window closes.
    /// </summary>
    public class WindowLogic : ObservableObject
    {
        private readonly IView targetView;
        private IViewModel viewModel;

        public WindowLogic(IView targetView, Type viewModelType = null, IViewModel viewModel = null)
        {
            this.targetView = targetView;
            targetView.DataContextChanged += (sender, e) => SetViewModel(e.NewContext as IViewModel);
            targetView.Loaded += async (sender, e) =>
            {
                if (ViewModel == null && !PreventViewModelCreation)
                {
                    var type = viewModelType ?? ResolveViewModelType(targetView.GetType());
                    if (type != null)
                    {
                        targetView.DataContext = TypeFactory.Default.CreateInstance(type);
                    }
                }

                if (ViewModel != null)
                {
                    await ViewModel.InitializeViewModelAsync();
                }
            };

            var window = targetView as Window;
            if (window != null)
            {
                window.Closed += async (sender, e) =>
                {
                    if (ViewModel != null && !ViewModel.IsClosed)
                    {
                        await ViewModel.CloseViewModelAsync(null);
                    }
                };
            }

            SetViewModel(viewModel);
            if (viewModel != null)
            {
                targetView.DataContext = viewModel;
            }
        }

        public IViewModel ViewModel
        {
            get { return viewModel; }
        }

        /// <summary>
        /// When false, a window loaded without a view model gets one of the type named after it.
        /// </summary>
        public bool PreventViewModelCreation { get; set; }

        public event EventHandler<EventArgs> ViewModelChanged;

        /// <summary>
        /// The view model type by convention: the "Views" namespace part becoming "ViewModels" and
        /// "ViewModel" appended to the view's name, in the view's assembly or any loaded one.
        /// </summary>
        private static Type ResolveViewModelType(Type viewType)
        {
            var fullName = (viewType.Namespace ?? string.Empty).Replace("Views", "ViewModels") + "." + viewType.Name + "ViewModel";
            return new[] { viewType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                .Select(x => x.GetType(fullName, false)).FirstOrDefault(x => x != null);
        }

        private void SetViewModel(IViewModel value)
        {
            if (value == null || ReferenceEquals(value, viewModel))
            {
                return;
            }

            viewModel = value;
            ViewModelChanged.SafeInvoke(this);
            RaisePropertyChanged("ViewModel");
        }
    }
}
