/*
 * Registers the shared application services with the Catel service locator, binding each service
 * interface to its concrete class so callers resolve them by interface. The services cover file
 * system, shell, undo, URI resolution, clipboard monitoring, help, display and monitor state, plus
 * shared data and command services that pass calibration models and commands between parts of the
 * application.
 */
using Catel.IoC;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Clipboard;
using ElveDex.Common.Services.Help;
using ElveDex.Common.IoC;

namespace ElveDex.Common
{
    public class CommonServicesModule : IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<IFileSystemService, LocalFileSystemService>();
            // The shell service is registered under two interfaces; both resolve to one instance.
            serviceLocator.RegisterType<IShellService, Services.Shell.ShellService>();
            // The factory resolves IShellService and casts the result, so the registered shell
            // class must also implement IShellServiceBase, or resolving this interface throws
            // InvalidCastException.
            serviceLocator.RegisterType<IShellServiceBase>(x => (IShellServiceBase)x.ResolveType<IShellService>());
            serviceLocator.RegisterType<IUndoService, UndoService>();
            serviceLocator.RegisterType<IUriResolver, UriResolver>();
            serviceLocator.RegisterType<IClipboardMonitor, ClipboardMonitor>();
            serviceLocator.RegisterType<ISharedDataService<Common.Models.CalibrationModel, Common.Models.CalibrationModel>, SharedDataService<Common.Models.CalibrationModel, Common.Models.CalibrationModel>>();
            serviceLocator.RegisterType<ISharedCommandService, SharedCommandService>();
            serviceLocator.RegisterType<IHelpService, HtmlHelpService>();
            serviceLocator.RegisterType<IMonitorAndSystemStateService, MonitorAndSystemStateService>();
            serviceLocator.RegisterType<IDisplayService, DisplayService>();
        }
    }
}
