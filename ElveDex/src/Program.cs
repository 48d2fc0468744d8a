/*
 * Process entry point. It parses command-line options, optionally resets stored settings and sets
 * the cultures. It then fills the service locator from the modules, links the video preview panel
 * to the capture tab, and runs through a command-line service context tied to an instance address.
 * Only the first instance for that address opens the WPF application, while the options are handed
 * to the context's service in every case. A file drop target class stays registered for COM
 * clients while the UI runs, and the locator is disposed once Run returns.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel.Security;
using System.Windows;
using Catel.IoC;
using CommandLine;
using CommandLine.Text;
using ElveDex.CommandLine;
using ElveDex.Common;
using ElveDex.Common.IoC;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;
using ElveDex.Properties;
using ElveDex.Services;

namespace ElveDex
{
    public class Program
    {
        #region Nested types

        /// <summary>
        /// Exit codes returned by Main: 0 after a normal run or a skipped UI, 2 when the
        /// command-line context cannot initialize.
        /// </summary>
        private static class ErrorCodes
        {
            #region Constants

            public const int Success = 0;
            public const int InvalidCommandLineArguments = 1;
            public const int ConnectionRefused = 2;

            #endregion
        }

        #endregion

        [STAThread]
        private static int Main(string[] args)
        {
            // Hooked first, so every assembly load triggered later in Main goes through
            // OnAssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

            Options options = new Options();
            // Case-insensitive parsing lets option names match whatever their letter case.
            Parser parser = new Parser(settings =>
            {
                settings.CaseSensitive = false;
            });

            // When parsing fails, all options stay at their defaults and startup goes on; this
            // does not exit with InvalidCommandLineArguments.
            if (parser.ParseArguments<Options>(args) is Parsed<Options> parsed)
            {
                options = parsed.Value;
            }

            // The reset happens before LoadCultures, so a stored UI culture is already discarded
            // for this run.
            if (options.ResetSettings)
            {
                Settings.Default.Reset();
            }

            // The container must be filled before InitializeUIBehaviourRelations, which resolves
            // IShellService from it.
            LoadCultures(options);
            InitializeContainer(options);
            InitializeUIBehaviourRelations();
            int exitCode = Run(options);
            ((IDisposable)ServiceLocator.Default).Dispose();

            return exitCode;
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            if (name.Name.StartsWith("PresentationFramework.") && name.Version == null)
            {
                name.Version = name.Version ?? new Version(4, 0, 0, 0);
                name.SetPublicKeyToken(name.GetPublicKeyToken() ?? typeof(FrameworkElement).Assembly.GetName().GetPublicKeyToken());
                return Assembly.Load(name);
            }

            return null;
        }
        
        private static void InitializeContainer(Options options)
        {
            IServiceLocator serviceLocator = ServiceLocator.Default;

            serviceLocator.RegisterInstance<IProgramOptionsService>(new ProgramOptionsService(options));

            serviceLocator.RegisterModule<ServicesModule>();
            serviceLocator.RegisterModule<CommonServicesModule>();

            serviceLocator.RegisterModule<Imaging.UI.ImagingModule>();
            serviceLocator.RegisterModule<VideoPlayer.UI.VideoPlayerModule>();
            serviceLocator.RegisterModule<Camera.UI.CameraModule>();
            serviceLocator.RegisterModule<ViewOptions.UI.ViewOptionsModule>();
            serviceLocator.RegisterModule<UIModule>();
            serviceLocator.RegisterModule<Snapshoting.UI.SnapshotingModule>();
            serviceLocator.RegisterModule<VideoRecording.UI.VideoRecordingModule>();
        }

        private static void InitializeUIBehaviourRelations()
        {
            var shellService = (Common.Services.Shell.IShellService)ServiceLocator.Default.ResolveType(typeof(Common.Services.Shell.IShellService));
            shellService.RegisterToolTab(typeof(Camera.UI.ViewModels.VideoPreviewPanelViewModel), Camera.UI.CameraModule.CaptureTabUri);
        }

        private static int Run(Options options)
        {
            // The service address is built from options.Instance, so runs with different Instance
            // values get separate contexts.
            using (var context = new CommandLineServiceContext(CommandLineServiceAddress.GetServiceBaseUriForIntance(options.Instance)))
            {
                if (!context.IsInitialized)
                {
                    return ErrorCodes.ConnectionRefused;
                }

                ServiceLocator.Default.RegisterInstance<ICommandLineService>(context.Service);

                // A later instance has its options applied through the service but returns Success
                // without starting the UI. When ApplyOptions is refused, the UI is also skipped
                // and the exit code is still 0.
                if (TryApplyOptions(options, context) && context.IsFirstInstance)
                {
                    Run();
                }

                return ErrorCodes.Success;
            }
        }

        /// <summary>
        /// Only SecurityAccessDeniedException is caught and reported; any other exception from
        /// ApplyOptions propagates out of Main.
        /// </summary>
        private static bool TryApplyOptions(Options options, CommandLineServiceContext context)
        {
            try
            {
                context.Service.ApplyOptions(options);
                return true;
            }
            catch (SecurityAccessDeniedException)
            {
                MessageBox.Show("Another instance of the application is already running on another user account.", "Cannot Start Application", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return false;
        }

        /// <summary>
        /// Keeps FileDropTarget registered as a multi-use local COM server for as long as App.Main
        /// runs. A cookie of 0 means registration threw before returning, so the finally block
        /// skips unregistering.
        /// </summary>
        private static void Run()
        {
            RegistrationServices registrationServices = new RegistrationServices();
            int cookie = 0;
            try
            {
                cookie = registrationServices.RegisterTypeForComClients(typeof(DropTarget.FileDropTarget), RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
                App.Main();
            }
            finally
            {
                if (cookie != 0)
                {
                    registrationServices.UnregisterTypeForComClients(cookie);
                }
            }
        }

        /// <summary>
        /// The UI culture comes from the command line first, then the saved setting, then the
        /// thread's current UI culture. With option "de-DE" and saved "fr-FR" the result is de-DE.
        /// An unknown option value is swallowed in LoadUICulture, and the saved value is then not
        /// tried. The formatting culture changes only when one is given on the command line.
        /// </summary>
        private static void LoadCultures(Options options)
        {
            if (!string.IsNullOrWhiteSpace(options.UICulture))
            {
                Program.LoadUICulture(options.UICulture);
            }
            else if (!string.IsNullOrWhiteSpace(Settings.Default.UICulture))
            {
                Program.LoadUICulture(Settings.Default.UICulture);
            }
            else
            {
                Program.LoadUICulture(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            }

            if (!string.IsNullOrWhiteSpace(options.Culture))
            {
                Program.LoadCulture(options.Culture);
            }
        }

        /// <summary>
        /// Sets both the thread UI culture and the WPFLocalizeExtension dictionary culture. An
        /// unknown name leaves both unchanged.
        /// </summary>
        private static void LoadUICulture(string cultureName)
        {
            try
            {
                var culture = System.Globalization.CultureInfo.GetCultureInfo(cultureName);
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = culture;
            }
            catch (System.Globalization.CultureNotFoundException)
            {
            }
        }

        /// <summary>
        /// Changes only the current thread's formatting culture; an unknown name leaves it as it
        /// was.
        /// </summary>
        private static void LoadCulture(string cultureName)
        {
            try
            {
                var culture = System.Globalization.CultureInfo.GetCultureInfo(cultureName);
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            catch (System.Globalization.CultureNotFoundException)
            {
            }
        }
    }
}
