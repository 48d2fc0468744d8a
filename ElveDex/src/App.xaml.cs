/*
 * Starts the WPF application. OnStartup first wires exception logging. It then creates the image,
 * video and documents folders and makes sure the stored settings exist with their required values.
 * Next it starts every IStartable the service locator resolves, binds the Help command on all
 * windows, and only then calls the base startup. First-chance exceptions are kept as text for a
 * while in a memory cache keyed by the exception's hash code, so a later dispatcher crash can log
 * the text recorded when it was first thrown. A disk-full error on the UI thread becomes a
 * localized message box instead.
 */
using System;
using System.Linq;
using Catel.ApiCop;
using Catel.Collections;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Catel.Windows.Controls;
using ElveDex.Common.Services.Settings;
using ElveDex.Properties;
using WPFLocalizeExtension.Engine;
using ElveDex.Common;
using ElveDex.Imaging.UI.Services;
using System.Runtime.Caching;
using ElveDex.Common.Exceptions;
using System.Windows.Input;
using ElveDex.Common.Models;
using System.Windows;
using ElveDex.ViewModels;
using Catel.Messaging;
using ElveDex.Common.Messages;

namespace ElveDex
{
    using System.IO;
    using ElveDex.Common;
    using ElveDex.Common.Extensions;
    using ElveDex.Common.IoC;
    using SystemFonts = System.Windows.SystemFonts;

    public partial class App : Application
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds exception text keyed by the hash code as a string. It is created in OnStartup
        /// before the FirstChanceException handler is attached, because that handler writes to it.
        /// </summary>
        private ObjectMemoryCache<string> exceptionInfoCache;

        /// <summary>
        /// Seeds "Calibrations" with a list holding only CalibrationsList.NoneCalibration when
        /// nothing is stored. An existing list, even an empty one, is returned untouched.
        /// </summary>
        public void EnsureCalibrationSettingsExists(ISettingsService settingsService)
        {
            var calibrations = settingsService.GetSetting<CalibrationsList>("Calibrations");
            if (calibrations != null)
                return;

            var calibrationsList = new CalibrationsList();

            calibrationsList.Add(CalibrationsList.NoneCalibration);
            
            calibrations = calibrationsList;
            settingsService.SaveSetting("Calibrations", calibrations);
        }

        /// <summary>
        /// Runs for every exception thrown in the domain, handled or not. Detaching during the add
        /// keeps an exception raised inside the cache call from re-entering this handler.
        /// AddOrGetExisting keeps the first text stored for a key, so rethrowing the same exception
        /// object does not overwrite it.
        /// </summary>
        private void FirstChanceExceptionHandler(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            AppDomain.CurrentDomain.FirstChanceException -= FirstChanceExceptionHandler;
            this.exceptionInfoCache.AddOrGetExisting(e.Exception.GetHashCode().ToString(), e.Exception.ToString());
            AppDomain.CurrentDomain.FirstChanceException += FirstChanceExceptionHandler;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            UserControl.DefaultSkipSearchingForInfoBarMessageControlValue = true;

            Log.Info("Starting application");

            // Sliding expiration keeps an entry for 30 seconds past its last access, so a crash
            // reported within that window can still find its text.
            this.exceptionInfoCache = new ObjectMemoryCache<string>("firstChanceExceptionsStackTrace", new CacheItemPolicy() { SlidingExpiration = new TimeSpan(0, 0, 0, 30) });
            // These subscriptions come before the folder, settings and startable steps, so
            // failures in those steps are logged too.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            this.DispatcherUnhandledException += this.OnDispatcherUnhandledException;
            AppDomain.CurrentDomain.FirstChanceException += FirstChanceExceptionHandler;

            var serviceLocator = ServiceLocator.Default;

            #pragma warning disable 4014
            this.InitializeUserDisplayName();
            #pragma warning restore 4014

            // CreateDirectory does nothing when the folder already exists, so these calls are
            // repeated on every start. Each configured path is first made absolute through
            // DocumentHelper.GetAbsolutePath.
            System.IO.Directory.CreateDirectory(DocumentHelper.GetAbsolutePath((string)Settings.Default["ImageDirectoryPath"]));
            System.IO.Directory.CreateDirectory(DocumentHelper.GetAbsolutePath((string)Settings.Default["VideoDirectoryPath"]));
            System.IO.Directory.CreateDirectory(DocumentHelper.GetAbsolutePath((string)Settings.Default["DocumentsDirectoryPath"]));

            Log.Info("Calling base.OnStartup");

            // Must run before FixCalibrationSettingsId, which reads the "Calibrations" list
            // without a null check and relies on this step having saved one.
            EnsureSettingsExists();

            FixCalibrationSettingsId();

            // Startables, such as the ribbon registration in UIModule, run after the settings
            // exist, so they can read them.
            foreach (var startable in serviceLocator.ResolveTypes<IStartable>())
            {
                startable.Start();
            }

            this.RegisterHelpCommand();

            base.OnStartup(e);
        }

        private async void InitializeUserDisplayName() {
            string value = await UserHelper.GetUserDisplayNameAsync();
        }

        /// <summary>
        /// Disk-full errors are marked handled, so the application keeps running. For any other
        /// exception Handled stays false, and the only action is to log the cached first-chance
        /// text for the same exception object, if it is still within its 30-second window.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs) {

            if (dispatcherUnhandledExceptionEventArgs?.Exception is OutOfDiskSpaceException)
            {
                var resourceManager = new System.Resources.ResourceManager("ElveDex.Resources.MainWindow", typeof(ElveDex.Resources.MainWindow).Assembly);

                string message = resourceManager.GetString("NoFreeSpaceMessage", System.Globalization.CultureInfo.InvariantCulture);

                // BeginInvoke queues the message box instead of showing it inside the handler.
                Current.Dispatcher.BeginInvoke(new Func<MessageBoxResult>(() => MessageBox.Show(message)));
                dispatcherUnhandledExceptionEventArgs.Handled = true;
                return;
            }

            // The key is built the same way as in FirstChanceExceptionHandler, from the
            // exception's hash code as a string.
            var logText = (string)exceptionInfoCache.Get(dispatcherUnhandledExceptionEventArgs?.Exception.GetHashCode().ToString());
            if (logText != null)
            {
                Log.Error(logText);
                // Flushing writes buffered log entries out before WPF's default handling of the
                // unhandled exception continues.
                LogManager.FlushAll();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The listener is added only at exit, so the ApiCop results gathered during the run
            // are written once to the console.
            ApiCopManager.AddListener(new Catel.ApiCop.Listeners.ConsoleApiCopListener());
            ApiCopManager.WriteResults();

            base.OnExit(e);
        }

        private static void EnsureSnapshotSettingsExists(ISettingsService settingsService)
        {
            // An existing setting has its Format reset to the default and is saved again.
            // Without a stored setting, defaults are created and saved.
            var saveSettings = settingsService.GetSetting<SnapshotSettings>("SnapshotSettings");
            if (saveSettings != null)
            {
                var defaultValues = new SnapshotSettings();
                defaultValues.LoadDefaultValues(settingsService);

                saveSettings.Format = defaultValues.Format;
                settingsService.SaveSetting("SnapshotSettings", saveSettings);
                return;
            }

            saveSettings = new SnapshotSettings();
            saveSettings.LoadDefaultValues(settingsService);
            
            settingsService.SaveSetting("SnapshotSettings", saveSettings);
        }

        /// <summary>
        /// Follows the same rule as the snapshot settings, for "RecordingSettings". A stored value
        /// keeps its other properties but has Format reset from LoadDefaultValues; a missing value
        /// is built from defaults. Either way it is saved.
        /// </summary>
        private static void EnsureRecordingSettingsExists(ISettingsService settingsService)
        {
            var recordSettings = settingsService.GetSetting<RecordingSettings>("RecordingSettings");
            if (recordSettings != null)
            {
                var defaultValues = new RecordingSettings();
                defaultValues.LoadDefaultValues(settingsService);

                recordSettings.Format = defaultValues.Format;
                settingsService.SaveSetting("RecordingSettings", recordSettings);
                return;
            }

            recordSettings = new RecordingSettings();
            recordSettings.LoadDefaultValues(settingsService);

            settingsService.SaveSetting("RecordingSettings", recordSettings);
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // A thrown object that is not an Exception makes this cast fail, and the catch
                // below absorbs that failure.
                Log.Error((Exception)e.ExceptionObject);
                LogManager.FlushAll();
            }
            catch
            {
                //si algo falla al intentar guardar el error, se captura la excepción,
                //para que no quedé ningún procesop colgado.
            }
        }

        /// <summary>
        /// Resolves the settings service once and runs each ensure step. Together these steps must
        /// finish before FixCalibrationSettingsId reads the calibrations.
        /// </summary>
        private void EnsureSettingsExists()
        {
            var settingsService = ServiceLocator.Default.ResolveType<ISettingsService>();

            EnsureSnapshotSettingsExists(settingsService);
            EnsureRecordingSettingsExists(settingsService);
            EnsureCalibrationSettingsExists(settingsService);
            EnsureDefaultAppearanceSettingsExists(settingsService);
        }

        /// <summary>
        /// Only a missing appearance setting is created; a stored one is never changed. The default
        /// uses color RGB(0, 39, 118), the system message font family and size 12.
        /// </summary>
        private void EnsureDefaultAppearanceSettingsExists(ISettingsService settingsService)
        {
            var defaultAppearanceSettings = settingsService.GetSetting<DefaultAppearanceSettings>("DefaultAppearanceSettings");

            if (defaultAppearanceSettings != null)
                return;

            defaultAppearanceSettings = new DefaultAppearanceSettings
            {
                Color = System.Windows.Media.Color.FromRgb(0, 39, 118),
                Font = new System.Windows.Media.FontFamily(SystemFonts.MessageFontFamily.Source),
                Size = 12
            };

            settingsService.SaveSetting("DefaultAppearanceSettings", defaultAppearanceSettings);
        }

        /// <summary>
        /// Gives each calibration whose Id is Guid.Empty a new Guid, and saves only when at least
        /// one Id changed. For example, three calibrations with one empty Id get one new Id and a
        /// single save, while a list with no empty Id is not saved. ToArray collects the matches
        /// before any Id changes.
        /// </summary>
        private void FixCalibrationSettingsId()
        {
            var settingsService = ServiceLocator.Default.ResolveType<ISettingsService>();

            var calibrations = settingsService.GetSetting<CalibrationsList>("Calibrations");

            var invalidCalibrations = calibrations.Where(x => x.Id == Guid.Empty).ToArray();
            if (invalidCalibrations.Any())
            {
                foreach (var calibration in invalidCalibrations)
                    calibration.Id = Guid.NewGuid();
                settingsService.SaveSetting("Calibrations", calibrations);
            }
        }

        private void RegisterHelpCommand()
        {
            // A class binding on Window makes the Help command work in every window. It sends a
            // ShowHelpMessage carrying null and leaves the display to whatever subscribes to that
            // message.
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(ApplicationCommands.Help, (s, e) => Catel.Messaging.MessageBase<ShowHelpMessage, string>.SendWith(null)));
        }
    }
}
