// Stand-in for Catel's MVVM layer (Catel.MVVM): view models with lifetime events, commands with
// CanExecute, and the locator that finds a view for a view model by naming convention.
namespace Catel.MVVM
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Catel.Data;
    using Catel.IoC;

    public interface IViewModel : INotifyPropertyChanged
    {
        string Title { get; }

        bool IsClosed { get; }

        event AsyncEventHandler<EventArgs> InitializedAsync;

        event AsyncEventHandler<ViewModelClosedEventArgs> ClosedAsync;

        Task InitializeViewModelAsync();

        Task CloseViewModelAsync(bool? result);

        Task<bool> SaveAndCloseViewModelAsync();
    }

    public class ViewModelClosedEventArgs : EventArgs
    {
        public ViewModelClosedEventArgs(IViewModel viewModel, bool? result)
        {
            ViewModel = viewModel;
            Result = result;
        }

        public IViewModel ViewModel { get; private set; }
        public bool? Result { get; private set; }
    }

    /// <summary>
    /// A model for a view: initialized once when its view shows it, closed once when its view is
    /// done with it.
    /// </summary>
    public abstract class ViewModelBase : ModelBase, IViewModel
    {
        private string title;
        private bool isInitialized;

        protected ViewModelBase()
        {
            ViewModelManager.Add(this);
        }

        protected IDependencyResolver DependencyResolver
        {
            get { return this.GetDependencyResolver(); }
        }

        public virtual string Title
        {
            get { return title; }
            protected set
            {
                if (title != value)
                {
                    title = value;
                    RaisePropertyChanged("Title");
                }
            }
        }

        public bool IsClosed { get; private set; }

        public event AsyncEventHandler<EventArgs> InitializedAsync;

        public event AsyncEventHandler<ViewModelClosedEventArgs> ClosedAsync;

        public async Task InitializeViewModelAsync()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            await InitializeAsync();
            await InitializedAsync.SafeInvokeAsync(this, EventArgs.Empty);
        }

        protected virtual Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        public async Task CloseViewModelAsync(bool? result)
        {
            // A view model with validation errors is not closed as accepted.
            if (IsClosed || (result == true && HasErrors))
            {
                return;
            }

            await OnClosingAsync();
            await CloseAsync();
            IsClosed = true;
            ViewModelManager.Remove(this);
            await OnClosedAsync(result);
            await ClosedAsync.SafeInvokeAsync(this, new ViewModelClosedEventArgs(this, result));
        }

        /// <summary>
        /// Saves, then closes with true; when saving fails the view model stays open.
        /// </summary>
        public async Task<bool> SaveAndCloseViewModelAsync()
        {
            if (!await SaveAsync())
            {
                return false;
            }

            await CloseViewModelAsync(true);
            return true;
        }

        /// <summary>
        /// Cancels, then closes with false; when cancelling fails the view model stays open.
        /// </summary>
        public async Task<bool> CancelAndCloseViewModelAsync()
        {
            if (!await CancelAsync())
            {
                return false;
            }

            await CloseViewModelAsync(false);
            return true;
        }

        /// <summary>
        /// True when the fields hold no errors.
        /// </summary>
        protected bool ValidateViewModel(bool force = false)
        {
            return !HasErrors;
        }

        protected virtual Task<bool> SaveAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CancelAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual Task OnClosingAsync()
        {
            return Task.FromResult(0);
        }

        protected virtual Task CloseAsync()
        {
            return Task.FromResult(0);
        }

        protected virtual Task OnClosedAsync(bool? result)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Whether the view model may close; true unless a derived view model says otherwise.
        /// </summary>
        protected virtual Task<bool> CanCloseViewModelAsync()
        {
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Knows every view model that was created and is not closed yet.
    /// </summary>
    public class ViewModelManager
    {
        private static readonly List<IViewModel> activeViewModels = new List<IViewModel>();

        public static IEnumerable<IViewModel> ActiveViewModels
        {
            get
            {
                lock (activeViewModels)
                {
                    return activeViewModels.ToArray();
                }
            }
        }

        internal static void Add(IViewModel viewModel)
        {
            lock (activeViewModels)
            {
                activeViewModels.Add(viewModel);
            }
        }

        internal static void Remove(IViewModel viewModel)
        {
            lock (activeViewModels)
            {
                activeViewModels.Remove(viewModel);
            }
        }
    }

    public interface ICatelCommand : ICommand
    {
        object Tag { get; }

        void RaiseCanExecuteChanged();
    }

    public class Command<TExecuteParameter> : ICatelCommand
    {
        private readonly Action<TExecuteParameter> execute;
        private readonly Func<TExecuteParameter, bool> canExecute;
        private EventHandler canExecuteChanged;

        // WPF's CommandManager.RequerySuggested, found by name: PresentationCore is missing on Mono,
        // where the tests run and nothing re-queries.
        private static readonly EventInfo RequerySuggested = Type.GetType(
            "System.Windows.Input.CommandManager, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false)?.GetEvent("RequerySuggested");

        public Command(Action<TExecuteParameter> execute, Func<TExecuteParameter, bool> canExecute = null, object tag = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            Tag = tag;
        }

        public object Tag { get; private set; }

        /// <summary>
        /// Handlers are also re-queried whenever WPF's CommandManager suggests it.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                RequerySuggested?.AddEventHandler(null, value);
            }

            remove
            {
                canExecuteChanged -= value;
                RequerySuggested?.RemoveEventHandler(null, value);
            }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Convert(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute(Convert(parameter));
                Executed?.Invoke(this, new CommandExecutedEventArgs(this, parameter));
            }
        }

        public event EventHandler<CommandExecutedEventArgs> Executed;

        public void RaiseCanExecuteChanged()
        {
            var handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static TExecuteParameter Convert(object parameter)
        {
            return parameter is TExecuteParameter ? (TExecuteParameter)parameter : default(TExecuteParameter);
        }
    }

    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(ICatelCommand command, object commandParameter)
        {
            Command = command;
            CommandParameter = commandParameter;
        }

        public ICatelCommand Command { get; private set; }
        public object CommandParameter { get; private set; }
    }

    public class Command : Command<object>
    {
        public Command(Action execute, Func<bool> canExecute = null, object tag = null)
            : base(x => execute(), canExecute == null ? (Func<object, bool>)null : x => canExecute(), tag)
        {
        }
    }

    public interface IViewLocator
    {
        /// <summary>
        /// Extra conventions such as "[AS].Views.Sub.[VM]View": [AS] is the view model's assembly
        /// name and [VM] its name without "ViewModel".
        /// </summary>
        List<string> NamingConventions { get; }

        Type ResolveView(Type viewModelType);
    }

    public interface IViewModelLocator
    {
        /// <summary>
        /// Extra conventions such as "[AS].ViewModels.Sub.[VW]ViewModel": [AS] is the view's
        /// assembly name and [VW] its name without "View".
        /// </summary>
        List<string> NamingConventions { get; }

        Type ResolveViewModel(Type viewType);
    }

    /// <summary>
    /// Finds a view model for a view by the conventions added to it, in the view's assembly or
    /// any loaded one.
    /// </summary>
    public class ViewModelLocator : IViewModelLocator
    {
        public List<string> NamingConventions { get; } = new List<string>();

        public Type ResolveViewModel(Type viewType)
        {
            var name = viewType.Name.EndsWith("View") ? viewType.Name.Substring(0, viewType.Name.Length - "View".Length) : viewType.Name;
            var assemblies = new[] { viewType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            return NamingConventions.Select(x => x.Replace("[AS]", viewType.Assembly.GetName().Name).Replace("[VW]", name))
                .SelectMany(x => assemblies.Select(a => a.GetType(x, false))).FirstOrDefault(x => x != null);
        }
    }

    /// <summary>
    /// Finds a view for a view model by convention, the
    /// "ViewModels" namespace part becoming "Views" and the "ViewModel" suffix becoming "View",
    /// nothing, "Control", "Window" or "Page", in the view model's assembly or any loaded one.
    /// </summary>
    public class ViewLocator : IViewLocator
    {
        private static readonly string[] Suffixes = { "View", string.Empty, "Control", "Window", "Page" };

        private readonly Dictionary<Type, Type> views = new Dictionary<Type, Type>();

        public List<string> NamingConventions { get; } = new List<string>();

        public Type ResolveView(Type viewModelType)
        {
            lock (views)
            {
                Type viewType;
                if (views.TryGetValue(viewModelType, out viewType))
                {
                    return viewType;
                }

                viewType = FindByConvention(viewModelType) ?? FindByNamingConventions(viewModelType);
                if (viewType != null)
                {
                    views[viewModelType] = viewType;
                }

                return viewType;
            }
        }

        private Type FindByNamingConventions(Type viewModelType)
        {
            var name = viewModelType.Name.EndsWith("ViewModel") ? viewModelType.Name.Substring(0, viewModelType.Name.Length - "ViewModel".Length) : viewModelType.Name;
            var assemblies = new[] { viewModelType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            return NamingConventions.Select(x => x.Replace("[AS]", viewModelType.Assembly.GetName().Name).Replace("[VM]", name))
                .SelectMany(x => assemblies.Select(a => a.GetType(x, false))).FirstOrDefault(x => x != null);
        }

        private static Type FindByConvention(Type viewModelType)
        {
            var name = viewModelType.Name;
            if (name.EndsWith("ViewModel"))
            {
                name = name.Substring(0, name.Length - "ViewModel".Length);
            }

            var ns = (viewModelType.Namespace ?? string.Empty).Replace("ViewModels", "Views");
            var assemblies = new[] { viewModelType.Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            foreach (var suffix in Suffixes)
            {
                var fullName = ns + "." + name + suffix;
                if (fullName == viewModelType.FullName)
                {
                    continue;
                }

                foreach (var assembly in assemblies)
                {
                    var viewType = assembly.GetType(fullName, false);
                    if (viewType != null)
                    {
                        return viewType;
                    }
                }
            }

            return null;
        }
    }
}

namespace Catel.MVVM.Converters
{
    /// <summary>
    /// Catel's converter contract, the WPF one.
    /// </summary>
    public interface IValueConverter : System.Windows.Data.IValueConverter
    {
    }
}
