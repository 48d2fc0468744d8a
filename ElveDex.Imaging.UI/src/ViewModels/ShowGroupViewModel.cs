/*
 * Backs the ribbon's Show group for the image editor by mirroring two shared data streams, the
 * current accessories configuration and the calibration, into bindable properties. The group is
 * enabled only while a configuration is set. A second subscription on the configuration stream
 * watches IsScaleBarVisible and moves the ribbon to the scale bar tab when the bar turns on for
 * the configuration that was already current. The preferences command opens a ruler and grid
 * dialog built from the configuration and calibration, and writes accepted choices back onto that
 * configuration. All three subscriptions live from construction until OnClosingAsync disposes
 * them.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Reactive.Linq;
    using System.Windows.Input;

    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;

    using ElveDex.Common.Extensions;
    using ElveDex.Common.Models;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.ViewModels;
    using ElveDex.Imaging.UI.Interfaces;

    public class ShowGroupViewModel : ViewModelBase
    {
        public static readonly Catel.Data.PropertyData IsShowEnabledProperty =
            RegisterProperty("IsShowEnabled", typeof(bool));

        public static readonly Catel.Data.PropertyData CalibrationProperty =
            RegisterProperty("Calibration", typeof(CalibrationModel));

        /// <summary>
        /// Each change runs ImageEditorAccessoriesConfigurationChanged, which keeps IsShowEnabled
        /// in step with whether a configuration is set.
        /// </summary>
        public static readonly Catel.Data.PropertyData ImageEditorAccessoriesConfigurationProperty =
            RegisterProperty(
                "ImageEditorAccessoriesConfiguration",
                typeof(IImageEditorAccessoriesConfiguration),
                null,
                ImageEditorAccessoriesConfigurationChanged);

        private ICommand preferencesCommand;

        private readonly IUIVisualizerService uiVisualizerService;
        private readonly IRibbonService ribbonService;

        private readonly ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration>
            imageEditorAccessoriesConfigurationService;

        private readonly ISharedDataService<CalibrationModel, CalibrationModel>
            calibrationDataService;

        private readonly IDisposable imageEditorAccessoriesConfigurationSubscription;
        private readonly IDisposable calibratDataSubscription;
        private readonly IDisposable scaleBarVisibilitySubscription;

        /// <summary>
        /// Configuration recorded at the previous scale bar visibility notification.
        /// ScaleBarVisibilityChanged compares it by reference to tell a toggle on the same
        /// configuration from a switch to another one.
        /// </summary>
        private IImageEditorAccessoriesConfiguration actualConfig;

        public ShowGroupViewModel(
            IUIVisualizerService uiVisualizerService,
            IRibbonService ribbonService,
            ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration>
                imageEditorAccessoriesConfigurationService,
            ISharedDataService<CalibrationModel, CalibrationModel>
                calibrationDataService)
        {
            this.uiVisualizerService = uiVisualizerService;
            this.ribbonService = ribbonService;
            this.imageEditorAccessoriesConfigurationService = imageEditorAccessoriesConfigurationService;
            this.calibrationDataService = calibrationDataService;

            var imageEditorAccessoriesConfigurationObservable =
                imageEditorAccessoriesConfigurationService.GetSharedDataSubcribtion();

            // Created before the visibility subscription below, on the same observable. Whatever
            // the stream emits, including null, becomes the bound configuration.
            imageEditorAccessoriesConfigurationSubscription = imageEditorAccessoriesConfigurationObservable.Subscribe(
                x => ImageEditorAccessoriesConfiguration = x);

            // Passes the IsScaleBarVisible values from the configuration stream, as bools, to
            // ScaleBarVisibilityChanged.
            scaleBarVisibilitySubscription =
                imageEditorAccessoriesConfigurationObservable.PropertyChanged(
                    x => x.IsScaleBarVisible, true).Subscribe(ScaleBarVisibilityChanged);
                
            calibratDataSubscription =
                calibrationDataService.GetSharedDataSubcribtion().Subscribe(x => Calibration = x);
        }

        private readonly string isScaleBarVisibleProppertyName =
            Type<IImageEditorAccessoriesConfiguration>.ExtractPropertyName(x => x.IsScaleBarVisible);

        public bool IsShowEnabled
        {
            get { return GetValue<bool>(IsShowEnabledProperty); }
            set { SetValue(IsShowEnabledProperty, value); }
        }

        public CalibrationModel Calibration
        {
            get { return GetValue<CalibrationModel>(CalibrationProperty); }
            set { SetValue(CalibrationProperty, value); }
        }

        public IImageEditorAccessoriesConfiguration ImageEditorAccessoriesConfiguration
        {
            get { return GetValue<IImageEditorAccessoriesConfiguration>(ImageEditorAccessoriesConfigurationProperty); }
            set { SetValue(ImageEditorAccessoriesConfigurationProperty, value); }
        }

        public ICommand PreferencesCommand
        {
            // Created on first access and then cached, so every binding gets the same command
            // instance.
            get { return preferencesCommand ?? (preferencesCommand = new Command(Preferences)); }
        }

        static void ImageEditorAccessoriesConfigurationChanged(object sender, Catel.Data.AdvancedPropertyChangedEventArgs e)
        {
            ((ShowGroupViewModel)sender).ImageEditorAccessoriesConfigurationChanged(e);      
        }

        void ImageEditorAccessoriesConfigurationChanged(Catel.Data.AdvancedPropertyChangedEventArgs e)
        {
            IsShowEnabled = ImageEditorAccessoriesConfiguration != null;
        }

        void ScaleBarVisibilityChanged(bool visible)
        {
            // The tab is activated only when the bar is visible and the configuration is
            // unchanged. With actualConfig A and current configuration B, a true value only
            // records B. A later true while B is still current activates the tab.
            if (visible && actualConfig == ImageEditorAccessoriesConfiguration)
            {
                ribbonService.ActivateRibbonTab(ImagingModule.ScaleBarTabUri);
            }

            // Recorded on every call, whether or not the tab was activated.
            actualConfig = ImageEditorAccessoriesConfiguration;
        }

        async void Preferences()
        {
            // The reference is taken before the dialog's await. Accepted values therefore go to
            // the configuration that was current when the dialog opened, even if another one
            // becomes current in the meantime.
            var imageConfig = ImageEditorAccessoriesConfiguration;

            // With no configuration, the command does nothing.
            if (imageConfig != null)
            {
                var rulerAndGridDataForViewModel = new RulerAndGridDataForViewModel(
                    imageConfig.ContentId,
                    Calibration,
                    imageConfig.Width,
                    imageConfig.Height,
                    imageConfig.DpiX,
                    imageConfig.DpiY);

                var preferencesViewModel =
                    TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<RulerAndGridPreferencesViewModel>(
                        rulerAndGridDataForViewModel);

                var dialogResult = await uiVisualizerService.ShowDialogAsync(preferencesViewModel);

                // Only a result equal to true applies the changes. Any other result leaves the
                // configuration untouched.
                if (dialogResult == true)
                {
                    imageConfig.HorizontalRulerZero = preferencesViewModel.HorizontalOffset;
                    imageConfig.VerticalRulerZero = preferencesViewModel.VerticalOffset;
                    imageConfig.GridBrush = preferencesViewModel.SelectedGridColor;
                    imageConfig.GridLineStyle = preferencesViewModel.SelectedStyle;
                    imageConfig.GridLineStep = preferencesViewModel.GridLineStep;
                    imageConfig.GridSubdivisions = preferencesViewModel.Subdivisions;
                }
            }
        }

        protected override System.Threading.Tasks.Task OnClosingAsync()
        {
            // Ends the three stream subscriptions so that no further values reach this view model
            // or the ribbon after it closes.
            imageEditorAccessoriesConfigurationSubscription.Dispose();
            calibratDataSubscription.Dispose();
            scaleBarVisibilitySubscription.Dispose();

            return base.OnClosingAsync();
        }
    }
}
