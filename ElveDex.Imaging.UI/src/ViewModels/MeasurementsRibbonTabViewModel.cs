/*
 * Backs the measurements ribbon tab. It follows shared image-editor data (tool box, measurement
 * appearance settings, accessories configuration) and keeps its font, font-size, stroke-width and
 * stroke-color properties in step with those appearance settings in both directions. Values flow
 * in through the constructor's subscriptions, which copy each shared object or property into a
 * registered Catel property. Values flow out through the registered change callbacks, which pass
 * each new value to the settings' Apply methods. Calibrations are read from the "Calibrations"
 * setting, extended by NewCalibrationMessage and written back, while the chosen calibration is
 * published to the shared calibration service. OnClosingAsync releases the subscriptions held in
 * fields.
 */
using Catel.Data;
using Catel.IoC;
using Catel.Messaging;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Commands;
using ElveDex.Common.Constants;
using ElveDex.Common.Extensions;
using ElveDex.Common.Messages;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Tools;
using ElveDex.Imaging.Tools;
using ElveDex.Imaging.UI.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// The properties registered below are included in serialization and get this view model as
    /// parent, and several carry a static change callback that forwards to an instance handler.
    /// </summary>
    public class MeasurementsRibbonTabViewModel : ViewModelBase
    {
        #region Fields
        public static readonly PropertyData ImageEditorToolBoxProperty = RegisterProperty(nameof(ImageEditorToolBox), typeof(IToolManager<IImageEditorToolContext>), null, setParent: true, includeInSerialization: true);
        /// <summary>
        /// Changing the selected calibration runs CalibrationChangedEventHandler, which publishes
        /// it to the shared calibration service.
        /// </summary>
        public static readonly PropertyData CalibrationProperty = RegisterProperty(nameof(Calibration), typeof(CalibrationModel), null, CalibrationChangedEventHandler, setParent: true, includeInSerialization: true);
        public static readonly PropertyData CalibrationsProperty = RegisterProperty(nameof(Calibrations), typeof(ObservableCollection<CalibrationModel>), null, setParent: true, includeInSerialization: true);
        public static readonly PropertyData MeasurementApperanceSettingsProperty = RegisterProperty(nameof(MeasurementApperanceSettings), typeof(IMeasurementApperanceSettings), null, setParent: true, includeInSerialization: true);
        /// <summary>
        /// Records the color most recently applied through SelectedStrokeColor; ColorApply does not
        /// update it.
        /// </summary>
        public static readonly PropertyData LastStrokeColorProperty = RegisterProperty(nameof(LastStrokeColor), typeof(Color), DefaultAppearanceSettings.DefaultStrokeColor, setParent: true, includeInSerialization: true);
        /// <summary>
        /// Starts as a new FontFamily built from the source name of the system message font.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedFontProperty = RegisterProperty(nameof(DefaultOrSelectedFont), typeof(FontFamily), new FontFamily(SystemFonts.MessageFontFamily.Source), OnDefaultOrSelectedFontChanged, setParent: true, includeInSerialization: true);
        /// <summary>
        /// Registered as double with default 12 while the CLR property is double?; a boxed non-null
        /// double? unboxes as double, which the change handler relies on.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedFontSizeProperty = RegisterProperty(nameof(DefaultOrSelectedFontSize), typeof(double), 12D, OnDefaultOrSelectedFontSizeChanged, setParent: true, includeInSerialization: true);
        public static readonly PropertyData SelectedStrokeColorProperty = RegisterProperty(nameof(SelectedStrokeColor), typeof(Color), DefaultAppearanceSettings.DefaultStrokeColor, OnSelectedStrokeColorChanged, setParent: true, includeInSerialization: true);
        public static readonly PropertyData ImageEditorAccessoriesConfigurationServiceProperty = RegisterProperty(nameof(ImageEditorAccessoriesConfigurationService), typeof(IImageEditorAccessoriesConfiguration), null, setParent: true, includeInSerialization: true);
        /// <summary>
        /// Starts at 1; the property setter truncates values to whole numbers before storing them.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedStrokeWidthProperty = RegisterProperty(nameof(DefaultOrSelectedStrokeWidth), typeof(double), 1D, OnDefaultOrSelectedStrokeWidthChanged, setParent: true, includeInSerialization: true);
        /// <summary>
        /// The picker lists reference the same array instances that DefaultAppearanceSettings
        /// holds.
        /// </summary>
        public double[] FontSizes { get; } = DefaultAppearanceSettings.DefaultFontSizes;
        public double[] StrokeWidths { get; } = DefaultAppearanceSettings.DefaultStrokeWidths;
        /// <summary>
        /// Subscription handles are kept so OnClosingAsync can dispose them.
        /// </summary>
        private readonly IDisposable imageEditorToolBoxDisposable;
        private readonly ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementApparanceSettings;
        private readonly IDisposable measurementApparanceSettingsDisposable;
        private readonly IDisposable measurementDefaultOrSelectedFontDisposable;
        private readonly IDisposable measurementDefaultOrSelectedFontSizeDisposable;
        private readonly IDisposable imageEditorAccessoriesConfigurationDisposable;
        private readonly IDisposable measurementDefaultOrSelectedStrokeWidthDisposable;
        private readonly ISettingsService settingsService;
        private readonly ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService;
        private readonly ISharedCommandService sharedCommandService;
        private readonly IUIVisualizerService uiVisualizerService;
        private Command<Color> colorApplyCommand;
        private WrapperCommand copyCommand = new WrapperCommand();
        private IDisposable copyCommandSubcription;
        private WrapperCommand cutCommand = new WrapperCommand();
        private IDisposable cutCommandSubcription;
        /// <summary>
        /// Filled by FontFamilies on first read and reused afterwards.
        /// </summary>
        private FontFamily[] fontFamilies;
        private Command manageCalibrationCommand;
        private WrapperCommand pasteCommand = new WrapperCommand();
        private IDisposable pasteCommandSubcription;
        private ICommand preferencesCommand;
        #endregion

        #region Constructors
        public MeasurementsRibbonTabViewModel(ISettingsService settingsService, ISharedCommandService sharedCommandService, ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService, ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>> imageEditorToolBox, ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementApparanceSettings, IUIVisualizerService uiVisualizerService, ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration> imageEditorAccessoriesConfigurationService)
        {
            this.settingsService = settingsService;
            this.sharedCommandService = sharedCommandService;
            this.sharedCalibrationService = sharedCalibrationService;
            this.measurementApparanceSettings = measurementApparanceSettings;
            this.uiVisualizerService = uiVisualizerService;
            // Each tool manager published to the shared service replaces ImageEditorToolBox.
            imageEditorToolBoxDisposable = imageEditorToolBox.GetSharedDataSubcribtion().Subscribe(x => ImageEditorToolBox = x);
            // One observable feeds the settings subscription below and the three PropertyChanged
            // projections after it.
            var measurementApparanceSettingsObs = measurementApparanceSettings.GetSharedDataSubcribtion();
            measurementApparanceSettingsDisposable = measurementApparanceSettingsObs.Subscribe(x =>
            {
                // The property is set even to null, so bindings see the settings disappear;
                // everything after this needs a non-null object.
                MeasurementApperanceSettings = x;
                if (MeasurementApperanceSettings is null)
                    return;
                // This local shadows the DefaultAppearanceSettings type name, so the reads below
                // come from the stored setting, not from the static defaults used by the field
                // initializers.
                var DefaultAppearanceSettings = settingsService.GetSetting<DefaultAppearanceSettings>("DefaultAppearanceSettings");
                if (DefaultAppearanceSettings is null)
                    return;
                // Each newly published settings object is overwritten with the stored defaults; if
                // no setting is stored, it keeps its own values.
                MeasurementApperanceSettings.StrokeColor = DefaultAppearanceSettings.Color;
                MeasurementApperanceSettings.SelectedStrokeWidth = DefaultAppearanceSettings.StrokeWidth;
                MeasurementApperanceSettings.SelectedFontFamily = DefaultAppearanceSettings.Font;
                MeasurementApperanceSettings.SelectedFontSize = DefaultAppearanceSettings.Size;
                // Only font and size are mirrored into this view model here; setting them fires
                // their change callbacks, which apply them back to the new settings through
                // ApplyFontFamily and ApplyFontSize.
                DefaultOrSelectedFont = DefaultAppearanceSettings.Font;
                DefaultOrSelectedFontSize = DefaultAppearanceSettings.Size;
            });
            measurementDefaultOrSelectedFontDisposable = measurementApparanceSettingsObs
                .PropertyChanged(x => x.DefaultOrSelectedFont, true).Subscribe(x =>
                {
                    if (MeasurementApperanceSettings is null)
                        return;
                    // A null font from the settings is copied only while some measurement is
                    // selected; with no selection the settings' SelectedFontFamily is shown
                    // instead, so the picker still holds a value.
                    if (x is object || MeasurementApperanceSettings.IsAnySelectedMeasurement())
                        DefaultOrSelectedFont = x;
                    else
                        DefaultOrSelectedFont = MeasurementApperanceSettings.SelectedFontFamily;
                });
            measurementDefaultOrSelectedFontSizeDisposable = measurementApparanceSettingsObs
                .PropertyChanged(x => x.DefaultOrSelectedFontSize, true).Subscribe(x =>
                {
                    if (MeasurementApperanceSettings is null)
                        return;
                    // Same rule as the font: a null size with no selection shows SelectedFontSize,
                    // while a null size with a selection is copied as null.
                    if (x.HasValue || MeasurementApperanceSettings.IsAnySelectedMeasurement())
                        DefaultOrSelectedFontSize = x;
                    else
                        DefaultOrSelectedFontSize = MeasurementApperanceSettings.SelectedFontSize;
                });
            measurementDefaultOrSelectedStrokeWidthDisposable = measurementApparanceSettingsObs
                .PropertyChanged(x => x.DefaultOrSelectedStrokeWidth, true).Subscribe(x =>
                {
                    if (MeasurementApperanceSettings is null)
                        return;
                    // A null width copied here reaches the property setter, which ignores null, so
                    // the previous width stays displayed.
                    if (x.HasValue || MeasurementApperanceSettings.IsAnySelectedMeasurement())
                        DefaultOrSelectedStrokeWidth = x;
                    else
                        DefaultOrSelectedStrokeWidth = MeasurementApperanceSettings.SelectedStrokeWidth;
                });
            // Fills Calibrations once now; the subscription below rebuilds the collection each
            // time the observable for the "Calibrations" setting emits.
            LoadCalibrations();
            _ = settingsService.GetSettingsObservable("Calibrations").Subscribe(_ => LoadCalibrations());
            // The recipient registration lets NewCalibrationMessage receive messages.
            MessageMediatorHelper.SubscribeRecipient(this, DependencyResolver.Resolve<IMessageMediator>());
            // The wrapper commands are created with their fields, so the callbacks here, which the
            // shared command service calls at once, write into existing commands.
            SubscribeSharedCommands();
            // Each accessories configuration published to the shared service replaces this
            // property.
            imageEditorAccessoriesConfigurationDisposable = imageEditorAccessoriesConfigurationService.GetSharedDataSubcribtion().Subscribe(x => ImageEditorAccessoriesConfigurationService = x);
        }
        #endregion

        #region Properties
        public IMeasurementApperanceSettings MeasurementApperanceSettings { get => GetValue<ImageEditorViewModel>(MeasurementApperanceSettingsProperty); private set => SetValue(MeasurementApperanceSettingsProperty, value); }
        public ObservableCollection<CalibrationModel> Calibrations { get => GetValue<ObservableCollection<CalibrationModel>>(CalibrationsProperty); private set => SetValue(CalibrationsProperty, value); }
        public CalibrationModel Calibration { get => GetValue<CalibrationModel>(CalibrationProperty); set => SetValue(CalibrationProperty, value); }
        public Color LastStrokeColor { get => GetValue<Color>(LastStrokeColorProperty); set => SetValue(LastStrokeColorProperty, value); }
        public FontFamily DefaultOrSelectedFont { get => GetValue<FontFamily>(DefaultOrSelectedFontProperty); set => SetValue(DefaultOrSelectedFontProperty, value); }
        public double? DefaultOrSelectedFontSize { get => GetValue<double?>(DefaultOrSelectedFontSizeProperty); set => SetValue(DefaultOrSelectedFontSizeProperty, value); }
        public Color SelectedStrokeColor { get => GetValue<Color>(SelectedStrokeColorProperty); set => SetValue(SelectedStrokeColorProperty, value); }
        /// <summary>
        /// Commands are created on first read and then reused.
        /// </summary>
        public Command ManageCalibrationCommand => manageCalibrationCommand ?? (manageCalibrationCommand = new Command(ManageCalibrationCommandExecute));
        public ICommand CopyCommand => copyCommand ?? (copyCommand = new WrapperCommand());
        public ICommand CutCommand => cutCommand ?? (cutCommand = new WrapperCommand());
        public ICommand PasteCommand => pasteCommand ?? (pasteCommand = new WrapperCommand());
        public IToolManager<IImageEditorToolContext> ImageEditorToolBox { get => GetValue<IToolManager<IImageEditorToolContext>>(ImageEditorToolBoxProperty); private set => SetValue(ImageEditorToolBoxProperty, value); }
        /// <summary>
        /// Built once from the installed system fonts, sorted by family source name, and cached as
        /// an array.
        /// </summary>
        public IEnumerable<FontFamily> FontFamilies => fontFamilies ?? (fontFamilies = Fonts.SystemFontFamilies.AsEnumerable().OrderBy(x => x.Source).ToArray());
        public ICommand PreferencesCommand => preferencesCommand ?? (preferencesCommand = new Command(Preferences));
        public Command<Color> ColorApplyCommand => colorApplyCommand ?? (colorApplyCommand = new Command<Color>(ColorApply));
        public IImageEditorAccessoriesConfiguration ImageEditorAccessoriesConfigurationService { get => GetValue<IImageEditorAccessoriesConfiguration>(ImageEditorAccessoriesConfigurationServiceProperty); set => SetValue(ImageEditorAccessoriesConfigurationServiceProperty, value); }

        public double? DefaultOrSelectedStrokeWidth
        {
            get => GetValue<double?>(DefaultOrSelectedStrokeWidthProperty);
            set
            {
                // Null input is dropped with no store and no notification, so the last width
                // stays.
                if (value is not null)
                {
                    // Truncation drops the fraction toward zero: 2.7 becomes 2 and -1.5 becomes
                    // -1.
                    var value2 = Math.Truncate(value ?? 0);
                    SetValue(DefaultOrSelectedStrokeWidthProperty, value2);
                    // When truncation changed the value by more than 0.01 (2.7 stored as 2 differs
                    // by 0.7), a notification is raised even if 2 was already stored, so a binding
                    // that sent 2.7 reads back 2.
                    if (Math.Abs(value2 - value ?? 0) > 0.01)
                        RaisePropertyChanged(() => DefaultOrSelectedStrokeWidth);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Disposes the subscriptions held in fields; the cut, copy and paste handles were assigned
        /// by SubscribeSharedCommands during construction, so they are set by now.
        /// </summary>
        protected override Task OnClosingAsync()
        {
            imageEditorToolBoxDisposable.Dispose();
            measurementApparanceSettingsDisposable.Dispose();
            measurementDefaultOrSelectedFontDisposable.Dispose();
            measurementDefaultOrSelectedFontSizeDisposable.Dispose();
            imageEditorAccessoriesConfigurationDisposable.Dispose();
            measurementDefaultOrSelectedStrokeWidthDisposable.Dispose();
            cutCommandSubcription.Dispose();
            copyCommandSubcription.Dispose();
            pasteCommandSubcription.Dispose();
            return base.OnClosingAsync();
        }
        /// <summary>
        /// Catel calls these static callbacks with the view model as sender; each one casts it and
        /// forwards to the instance handler of the same name.
        /// </summary>
        private static void CalibrationChangedEventHandler(object sender, AdvancedPropertyChangedEventArgs e)
        => ((MeasurementsRibbonTabViewModel)sender).CalibrationChangedEventHandler(e);
        private static void OnSelectedStrokeColorChanged(object sender, AdvancedPropertyChangedEventArgs e)
        => ((MeasurementsRibbonTabViewModel)sender).OnSelectedStrokeColorChanged(e);
        private static void OnDefaultOrSelectedFontChanged(object sender, AdvancedPropertyChangedEventArgs e)
        => ((MeasurementsRibbonTabViewModel)sender).OnDefaultOrSelectedFontChanged(e);
        private static void OnDefaultOrSelectedFontSizeChanged(object sender, AdvancedPropertyChangedEventArgs e)
        => ((MeasurementsRibbonTabViewModel)sender).OnDefaultOrSelectedFontSizeChanged(e);
        private static void OnDefaultOrSelectedStrokeWidthChanged(object sender, AdvancedPropertyChangedEventArgs e)
        => ((MeasurementsRibbonTabViewModel)sender).OnDefaultOrSelectedStrokeWidthChanged(e);
        private void SubscribeSharedCommands()
        {
            // The service hands each inner command to the callback, which places it in the wrapper
            // exposed by CutCommand, CopyCommand or PasteCommand; the returned handle ends the
            // subscription.
            cutCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.CutCommand, x => cutCommand.Command = x);
            copyCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.CopyCommand, x => copyCommand.Command = x);
            pasteCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.PasteCommand, x => pasteCommand.Command = x);
        }
        private void LoadCalibrations()
        {
            // A missing setting gives an empty collection; each call replaces Calibrations with a
            // new instance instead of editing the old one.
            var list = settingsService.GetSetting<CalibrationsList>("Calibrations");
            Calibrations = new ObservableCollection<CalibrationModel>(list ?? Enumerable.Empty<CalibrationModel>());
        }
        [MessageRecipient]
        private void NewCalibrationMessage(NewCalibrationMessage message)
        {
            // A calibration with the same Id is removed and the message's one appended, so an
            // updated calibration moves to the end: Ids A, B, C receiving B end as A, C, B.
            var found = Calibrations.FirstOrDefault(c => c.Id == message.Data.Id);
            if (found is object)
                _ = Calibrations.Remove(found);
            Calibrations.Add(message.Data);
            // The whole collection is copied into a CalibrationsList and saved under
            // "Calibrations".
            var list = new CalibrationsList();
            list.AddRange(Calibrations);
            settingsService.SaveSetting("Calibrations", list);
        }
        private async void ManageCalibrationCommandExecute()
        {
            // The dialog's view model and visualizer both come from the service locator, not from
            // the injected uiVisualizerService.
            var vm = ServiceLocator.Default.ResolveType<ManageCalibrationViewModel>();
            await ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialogAsync(vm);
        }
        /// <summary>
        /// Publishes the selected calibration to the shared service on every change, including a
        /// change to null.
        /// </summary>
        private void CalibrationChangedEventHandler(AdvancedPropertyChangedEventArgs e) => sharedCalibrationService.SetData(Calibration);
        private async void Preferences()
        {
            // The type factory builds the preferences view model and fills its constructor
            // dependencies; the dialog result is discarded.
            var vm = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<DefaultAppearancePreferencesViewModel>();
            _ = await uiVisualizerService.ShowDialogAsync(vm);
        }
        /// <summary>
        /// Applies a color without touching SelectedStrokeColor or LastStrokeColor, and does
        /// nothing while no settings object is present.
        /// </summary>
        private void ColorApply(Color color) => MeasurementApperanceSettings?.ApplyStrokeColor(color);
        private void OnSelectedStrokeColorChanged(AdvancedPropertyChangedEventArgs e)
        {
            // A new color is applied and remembered only while settings exist; a color picked
            // before then is not stored in LastStrokeColor.
            if (MeasurementApperanceSettings is object && e.NewValue is object)
            {
                MeasurementApperanceSettings.ApplyStrokeColor((Color)e.NewValue);
                LastStrokeColor = (Color)e.NewValue;
            }
        }
        private void OnDefaultOrSelectedFontChanged(AdvancedPropertyChangedEventArgs e)
        {
            // Null values are not forwarded, so clearing the property leaves the settings' font
            // unchanged.
            if (e.NewValue is object)
            {
                MeasurementApperanceSettings?.ApplyFontFamily((FontFamily)e.NewValue);
            }
        }
        private void OnDefaultOrSelectedFontSizeChanged(AdvancedPropertyChangedEventArgs e)
        {
            if (e.NewValue is object)
            {
                // The boxed value unboxes as double even though the property is declared double?.
                MeasurementApperanceSettings?.ApplyFontSize((double)e.NewValue);
            }
        }
        private void OnDefaultOrSelectedStrokeWidthChanged(AdvancedPropertyChangedEventArgs e)
        {
            // Values arriving here were already truncated to whole numbers by the property setter.
            if (e.NewValue is object)
            {
                MeasurementApperanceSettings?.ApplyStrokeWidth((double)e.NewValue);
            }
        }
        #endregion
    }
}
