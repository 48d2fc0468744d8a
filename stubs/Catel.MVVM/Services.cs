// Stand-in for Catel's services (Catel.Services) and the defaults that every new service
// locator holds.
namespace Catel.Services
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Threading.Tasks;
    using System.Windows;
    using Catel.MVVM;

    public enum MessageResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public enum MessageButton
    {
        OK,
        YesNo
    }

    public enum MessageImage
    {
        None,
        Question
    }

    public interface ILanguageService
    {
        string GetString(string resourceName);

        string GetString(string resourceName, CultureInfo cultureInfo);
    }

    /// <summary>
    /// Reads keys of the form "Assembly:Dictionary:Key" from the resources named Dictionary in the
    /// loaded assembly of that name; an unknown key gives null.
    /// </summary>
    public class LanguageService : ILanguageService
    {
        public string GetString(string resourceName)
        {
            return GetString(resourceName, CultureInfo.CurrentUICulture);
        }

        public string GetString(string resourceName, CultureInfo cultureInfo)
        {
            var parts = (resourceName ?? string.Empty).Split(':');
            if (parts.Length != 3)
            {
                return null;
            }

            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == parts[0]);
            var resources = assembly == null ? null : assembly.GetManifestResourceNames()
                .FirstOrDefault(x => x == parts[1] + ".resources" || x.EndsWith("." + parts[1] + ".resources"));
            if (resources == null)
            {
                return null;
            }

            var manager = new ResourceManager(resources.Substring(0, resources.Length - ".resources".Length), assembly);
            return manager.GetString(parts[2], cultureInfo);
        }
    }

    public interface IDispatcherService
    {
        void Invoke(Action action, bool onlyInvokeWhenNoAccess);

        void BeginInvoke(Action action);
    }

    public static class DispatcherServiceExtensions
    {
        /// <summary>
        /// Runs the action at once where the caller has access to the application's dispatcher,
        /// else posts it there.
        /// </summary>
        public static void BeginInvokeIfRequired(this IDispatcherService dispatcherService, Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
                return;
            }

            dispatcherService.BeginInvoke(action);
        }
    }

    /// <summary>
    /// Runs actions on the application's dispatcher; where there is no application, or the
    /// caller already has access and asks for that, the action runs at once.
    /// </summary>
    public class DispatcherService : IDispatcherService
    {
        public void Invoke(Action action, bool onlyInvokeWhenNoAccess)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null || (onlyInvokeWhenNoAccess && dispatcher.CheckAccess()))
            {
                action();
                return;
            }

            dispatcher.Invoke(action);
        }

        public void BeginInvoke(Action action)
        {
            var dispatcher = Application.Current != null ? Application.Current.Dispatcher : null;
            if (dispatcher == null)
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }
    }

    public interface IUIVisualizerService
    {
        Task<bool?> ShowDialogAsync(IViewModel viewModel);

        bool Show(IViewModel viewModel);
    }

    /// <summary>
    /// Shows the window that the view locator finds for a view model, modally. The window is
    /// built with the view model as its constructor argument where it has such a constructor,
    /// else it gets the view model as its DataContext.
    /// </summary>
    public class UIVisualizerService : IUIVisualizerService
    {
        private readonly IViewLocator viewLocator;

        public UIVisualizerService(IViewLocator viewLocator)
        {
            this.viewLocator = viewLocator;
        }

        /// <summary>
        /// A view model that closes its window (OK or Cancel) gives the result it closed with;
        /// else the window's own dialog result counts.
        /// </summary>
        public Task<bool?> ShowDialogAsync(IViewModel viewModel)
        {
            bool? closedResult = null;
            viewModel.ClosedAsync += (sender, e) =>
            {
                closedResult = e.Result;
                return Task.FromResult(0);
            };

            var shown = CreateWindow(viewModel).ShowDialog();
            return Task.FromResult(viewModel.IsClosed ? closedResult : shown);
        }

        /// <summary>
        /// Shows the window without waiting for it; the view model is initialized when the window
        /// loads and closed when it closes.
        /// </summary>
        public bool Show(IViewModel viewModel)
        {
            var window = CreateWindow(viewModel);
            window.Loaded += async (sender, e) => await viewModel.InitializeViewModelAsync();
            window.Closed += async (sender, e) =>
            {
                if (!viewModel.IsClosed)
                {
                    await viewModel.CloseViewModelAsync(null);
                }
            };
            window.Show();
            return true;
        }

        private Window CreateWindow(IViewModel viewModel)
        {
            var viewType = viewLocator.ResolveView(viewModel.GetType());
            if (viewType == null)
            {
                throw new InvalidOperationException(string.Format("No view found for '{0}'", viewModel.GetType().FullName));
            }

            var constructor = viewType.GetConstructors().FirstOrDefault(x =>
                x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(viewModel));
            var window = (Window)(constructor != null ? constructor.Invoke(new object[] { viewModel }) : Activator.CreateInstance(viewType));
            if (constructor == null)
            {
                window.DataContext = viewModel;
            }

            return window;
        }
    }
}


namespace Catel.IoC
{
    using Catel.Messaging;
    using Catel.MVVM;
    using Catel.Services;

    internal static class DefaultServices
    {
        public static void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<IMessageMediator, MessageMediator>();
            serviceLocator.RegisterType<IViewLocator, ViewLocator>();
            serviceLocator.RegisterType<IViewModelLocator, ViewModelLocator>();
            serviceLocator.RegisterType<ILanguageService, LanguageService>();
            serviceLocator.RegisterType<IDispatcherService, DispatcherService>();
            serviceLocator.RegisterType<IUIVisualizerService, UIVisualizerService>();
            serviceLocator.RegisterType<IOpenFileService, OpenFileService>(RegistrationType.Transient);
            serviceLocator.RegisterType<ISaveFileService, SaveFileService>(RegistrationType.Transient);
            serviceLocator.RegisterType<IMessageService, MessageService>();
            serviceLocator.RegisterType<ICommandManager, KeyGestureCommandManager>();
            serviceLocator.RegisterType<ISelectDirectoryService, SelectDirectoryService>(RegistrationType.Transient);
        }
    }
}
