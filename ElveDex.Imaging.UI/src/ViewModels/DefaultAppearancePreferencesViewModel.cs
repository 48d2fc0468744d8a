/*
 * Edits stroke colour, stroke width, font and font size for measurements. It starts from the
 * currently selected measurements when there are any, and otherwise from the saved default
 * settings. The shared measurement-appearance object arrives through a subscription made in the
 * constructor and is held in MeasurementApperanceSettings until closing. OK applies the chosen
 * values to that object and closes. Set as default also saves them under the
 * DefaultAppearanceSettings key and writes them into the shared object's stroke and font
 * properties before applying them. Cancel only closes. Null selections are skipped when applying
 * and replaced by fixed fallbacks when saving.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using Catel.Data;
    using Catel.MVVM;
    using ElveDex.Common.Extensions;
    using ElveDex.Common.Models;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.Services.Settings;

    public class DefaultAppearancePreferencesViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Commands are created on first access by their properties and then reused.
        /// </summary>
        private Command cancelCommand;

        private Command okCommand;

        private Command setAsDefaultCommand;

        private readonly ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementAppearanceSettings;
        /// <summary>
        /// Handle for the shared-settings subscription; disposed in OnClosingAsync.
        /// </summary>
        private readonly IDisposable measurementAppearanceSettingsDisposable;
        private readonly ISettingsService settingService;

        #endregion






        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultAppearancePreferencesViewModel"/> class.
        /// </summary>
        public DefaultAppearancePreferencesViewModel(ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementAppearanceSettings, ISettingsService settingService)
        {
            this.measurementAppearanceSettings = measurementAppearanceSettings;
            this.settingService = settingService;
            // The check below reads the property right after subscribing, so if no value has been
            // pushed by then it is still null and the saved defaults are loaded.
            this.measurementAppearanceSettingsDisposable = measurementAppearanceSettings.GetSharedDataSubcribtion().Subscribe(x => this.MeasurementApperanceSettings = x);

            // With nothing selected, the dialog shows the stored defaults; otherwise it is seeded
            // from the selected measurements, so editing starts from what they already use.
            if (this.MeasurementApperanceSettings == null || !this.MeasurementApperanceSettings.IsAnySelectedMeasurement())
            {
                this.LoadDefaultSettings();
            }
            else
            {
                this.SelectedColor = this.MeasurementApperanceSettings.GetColorSelectedMeasurements();
                this.SelectedFont = this.MeasurementApperanceSettings.GetFontSelectedMeasurements();
                this.SelectedFontSize = this.MeasurementApperanceSettings.GetFontSizeSelectedMeasurements();
                this.SelectedStrokeWidth = this.MeasurementApperanceSettings.GetStrokeWidthSelectedMeasurements();
            }
        }

        private void LoadDefaultSettings()
        {
            // Uses the type name as the key, the same key SetAsDefaultCommandExecute saves under,
            // so a saved default is what is loaded here.
            var defaultAppearanceSettings = this.settingService.GetSetting<DefaultAppearanceSettings>(nameof(DefaultAppearanceSettings));
            if (defaultAppearanceSettings == null)
            {
                // Without a stored setting, the registered property defaults stay: the default
                // font family, size 12.0, the default stroke colour and width 1.0.
                return;
            }
            this.SelectedColor = defaultAppearanceSettings.Color;
            this.SelectedFont = defaultAppearanceSettings.Font;
            this.SelectedFontSize = defaultAppearanceSettings.Size;
            this.SelectedStrokeWidth = defaultAppearanceSettings.StrokeWidth;

        }

        #region Public properties

        /// <summary>
        /// The selected font.
        /// </summary>
        public static readonly PropertyData SelectedFontProperty = RegisterProperty("SelectedFont", typeof(FontFamily), DefaultAppearanceSettings.DefaultFontFamily);

        /// <summary>
        /// All system fonts, ordered by name.
        /// </summary>
        public IEnumerable<FontFamily> AvailabledFonts
        {
            // Builds a new sequence on every get, sorted by each family's Source string.
            get { return Fonts.SystemFontFamilies.AsEnumerable().OrderBy(x => x.Source); }
        }


        /// <summary>
        /// The available font sizes.
        /// </summary>
        public double[] AvailableFontSizes
        {
            get { return DefaultAppearanceSettings.DefaultFontSizes; }
        }

        /// <summary>
        /// The selected size.
        /// </summary>
        public static readonly PropertyData SelectedFontSizeProperty = RegisterProperty("SelectedFontSize", typeof(double?), 12.0);
        public double? SelectedFontSize
        {
            get { return this.GetValue<double?>(SelectedFontSizeProperty); }
            set { this.SetValue(SelectedFontSizeProperty, value); }
        }

        public FontFamily SelectedFont
        {
            get { return this.GetValue<FontFamily>(SelectedFontProperty); }
            set { this.SetValue(SelectedFontProperty, value); }
        }

        /// <summary>
        /// The selected color.
        /// </summary>
        public static readonly PropertyData SelectedColorProperty = RegisterProperty("SelectedColor", typeof(Color?), DefaultAppearanceSettings.DefaultStrokeColor);
        public Color? SelectedColor
        {
            get { return this.GetValue<Color?>(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Available stroke width.
        /// </summary>
        public double[] AvailableStrokeWidths
        {
            get { return DefaultAppearanceSettings.DefaultStrokeWidths; }
        }

        public static readonly PropertyData MeasurementApperanceSettingsProperty = RegisterProperty("MeasurementApperanceSettings", typeof(IMeasurementApperanceSettings));

        public IMeasurementApperanceSettings MeasurementApperanceSettings
        {
            get { return this.GetValue<ImageEditorViewModel>(MeasurementApperanceSettingsProperty); }
            private set { this.SetValue(MeasurementApperanceSettingsProperty, value); }
        }

        /// <summary>
        /// The selected stroke width of the measurements.
        /// </summary>
        public static readonly PropertyData SelectedStrokeWidthProperty = RegisterProperty(nameof(SelectedStrokeWidth), typeof(double?), 1.0D);
        /// <summary>
        /// Nullable so that no value can be shown; null is skipped when applying and becomes 1.0
        /// when saving.
        /// </summary>
        public double? SelectedStrokeWidth
        {
            get { return this.GetValue<double?>(SelectedStrokeWidthProperty); }
            set
            {
                this.SetValue(SelectedStrokeWidthProperty, value);
                // Null leaves the preview thickness at its previous value; for example, 2.5 gives
                // a preview border of 2.5 on all four sides.
                if (value.HasValue)
                {
                    this.PreviewBorderThickness = new Thickness(value.Value);
                }
            }
        }

        /// <summary>
        /// The default of 1 matches the default stroke width of 1.0, so the preview agrees before
        /// any width is chosen.
        /// </summary>
        public static readonly PropertyData PreviewBorderThicknessProperty = RegisterProperty("PreviewBorderThickness", typeof(Thickness), new Thickness(1));
        public Thickness PreviewBorderThickness
        {
            get { return this.GetValue<Thickness>(PreviewBorderThicknessProperty); }
            private set { this.SetValue(PreviewBorderThicknessProperty, value); }
        }

        #endregion

        #region Public commands

        public Command CancelCommand
        {
            get { return this.cancelCommand ?? (this.cancelCommand = new Command(this.CancelCommandExecute)); }
        }


        public Command OkCommand
        {
            // OK is enabled only when shared settings exist and at least one measurement is
            // selected.
            get { return this.okCommand ?? (this.okCommand = new Command(this.OkCommandExecute, this.OkCommandCanExecute)); }
        }

        public Command SetAsDefaultCommand
        {
            get { return this.setAsDefaultCommand ?? (this.setAsDefaultCommand = new Command(this.SetAsDefaultCommandExecute)); }
        }

        #endregion

        protected override Task OnClosingAsync()
        {
            this.measurementAppearanceSettingsDisposable.Dispose();
            return base.OnClosingAsync();
        }

        private async void CancelCommandExecute()
        {
            // Closes with a false result and applies nothing.
            await this.CloseViewModelAsync(false);
        }

        private async void OkCommandExecute()
        {
            this.SetMeasurementAppearanceSettings();
            // Also closes with a false result; only Set as default closes with true.
            await this.CloseViewModelAsync(false);
        }

        private bool OkCommandCanExecute()
        {
            return this.MeasurementApperanceSettings != null &&  this.MeasurementApperanceSettings.IsAnySelectedMeasurement();
        }

        /// <summary>
        /// Each selected value is applied on its own, so a null choice leaves that aspect of the
        /// measurements unchanged. Nothing happens without shared settings.
        /// </summary>
        private void SetMeasurementAppearanceSettings()
        {
            if (this.MeasurementApperanceSettings != null)
            {
                if (this.SelectedColor != null)
                {
                    this.MeasurementApperanceSettings.ApplyStrokeColor(this.SelectedColor.Value);
                }
                if (this.SelectedStrokeWidth != null)
                {
                    this.MeasurementApperanceSettings.ApplyStrokeWidth(this.SelectedStrokeWidth.Value);
                }
                if (this.SelectedFont != null)
                {
                    this.MeasurementApperanceSettings.ApplyFontFamily(SelectedFont);
                }
                if (this.SelectedFontSize != null)
                {
                    this.MeasurementApperanceSettings.ApplyFontSize(this.SelectedFontSize.Value);
                }
                // The DefaultOrSelected properties are updated only while a selection exists;
                // colour has no such property here.
                if (this.MeasurementApperanceSettings.IsAnySelectedMeasurement())
                {
                    this.MeasurementApperanceSettings.DefaultOrSelectedFont = this.SelectedFont;
                    this.MeasurementApperanceSettings.DefaultOrSelectedFontSize = this.SelectedFontSize;
                    this.MeasurementApperanceSettings.DefaultOrSelectedStrokeWidth = this.SelectedStrokeWidth;
                }
            }
        }

        /// <summary>
        /// Order: persist the defaults, copy the values into the shared object's stroke and font
        /// properties, apply them to the selection, then close with a true result.
        /// </summary>
        private async void SetAsDefaultCommandExecute()
        {
            var settings = this.CreateSettings();
            this.settingService.SaveSetting(nameof(DefaultAppearanceSettings), settings);
            if (this.MeasurementApperanceSettings != null)
            {
                if (this.SelectedColor != null)
                {
                    this.MeasurementApperanceSettings.StrokeColor = this.SelectedColor.Value;
                }
                if (this.SelectedStrokeWidth != null)
                {
                    this.MeasurementApperanceSettings.SelectedStrokeWidth = this.SelectedStrokeWidth.Value;
                }
                if (this.SelectedFont != null)
                {
                    this.MeasurementApperanceSettings.SelectedFontFamily = this.SelectedFont;
                }
                if (this.SelectedFontSize != null)
                {
                    // The int cast truncates, so a size of 12.7 is stored as 12.
                    this.MeasurementApperanceSettings.SelectedFontSize = (int)this.SelectedFontSize.Value;
                }
            }
            this.SetMeasurementAppearanceSettings();
            await this.CloseViewModelAsync(true);
        }

        /// <summary>
        /// Null choices get fallbacks: the default stroke colour, width 1.0, the default font
        /// family and size 12. The size is truncated to an int, so 10.5 is saved as 10.
        /// </summary>
        private DefaultAppearanceSettings CreateSettings()
        {
            var settings = new DefaultAppearanceSettings();
            settings.Color = this.SelectedColor ?? DefaultAppearanceSettings.DefaultStrokeColor;
            settings.StrokeWidth = this.SelectedStrokeWidth ?? 1.0;
            settings.Font = this.SelectedFont ?? DefaultAppearanceSettings.DefaultFontFamily;
            settings.Size = (int)(this.SelectedFontSize ?? 12.0);
            return settings;
        }
    }
}
