/*
 * Registers the core services in the service locator. Language, settings, file and report services
 * are registered as singletons, along with session settings, the info resolver and the open-file
 * dialog provider. A single RibbonService is created right away and registered under both ribbon
 * interfaces, so resolving either one returns the same object.
 */
using ElveDex.Common.Services;
using ElveDex.Imaging.UI.Services;
using Catel.IoC;
using Catel.Services;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Services;

namespace ElveDex
{
    public class ServicesModule : Common.IoC.IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<ILanguageService, WpfLocalizationLanguageService>(RegistrationType.Singleton);
            
            serviceLocator.RegisterType<ISettingsService, SettingsService>(RegistrationType.Singleton);

            serviceLocator.RegisterType<IFileService, FileService>(RegistrationType.Singleton);
            serviceLocator.RegisterType<IReportService, ReportService>(RegistrationType.Singleton);
            serviceLocator.RegisterType<ISessionSettingsService, SessionSettingsService>();

            serviceLocator.RegisterType<IInfoResolver, ElveDex.Common.Services.Shell.InfoResolver>();

            serviceLocator.RegisterType<IOpenFileDialogProvider, OpenFileDialogProvider>();

            RibbonService ribbonService = serviceLocator.RegisterTypeAndInstantiate<RibbonService>();

            serviceLocator.RegisterInstance<IRibbonService>(ribbonService);
            serviceLocator.RegisterInstance<IRibbonBuilderService>(ribbonService);
        }
    }
}
