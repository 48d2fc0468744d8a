/*
 * Backs a dialog for ruler origins and grid spacing on an image. The constructor takes the image
 * size, DPI and an optional calibration from RulerAndGridDataForViewModel, then restores earlier
 * choices stored per ContentId as RulerAndGridPreferencesSettings. Each chosen unit maps to an
 * inch factor held in static properties; every instance shares these, and unit-change callbacks
 * rewrite them. Catel validation clamps the entered values into ranges that depend on the unit and
 * shows a warning. OK turns the values into pixel offsets and a grid step, with or without
 * calibration, then saves them and closes the view model; Cancel only closes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Serialization;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Enums;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// Carries the image facts the preferences view model needs into its constructor. The private
    /// setters leave every value fixed after construction.
    /// </summary>
    public class RulerAndGridDataForViewModel
    {
        public RulerAndGridDataForViewModel(string contentId, CalibrationModel calibration, double width, double height, double dpiX, double dpiY)
        {
            ContentId = contentId;
            Calibration = calibration;
            ImageWidth = width;
            ImageHeight = height;
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public string ContentId { get; private set; }
        public CalibrationModel Calibration { get; private set; }
        public double ImageWidth { get; private set; }

        public double ImageHeight { get; private set; }

        public double DpiX { get; private set; }
        public double DpiY { get; private set; }
    }

    /// <summary>
    /// Snapshot of the dialog's choices, saved and read back through the session settings service
    /// under the content id. Each value is an XML attribute.
    /// </summary>
    [Serializable]
    public class RulerAndGridPreferencesSettings
    {
        [XmlAttribute]
        public double HorizontalRulerZero { get; set; }

        [XmlAttribute]
        public Units HorizontalUnit { get; set; }

        [XmlAttribute]
        public double VerticalRulerZero { get; set; }

        [XmlAttribute]
        public Units VerticalUnit { get; set; }

        [XmlAttribute]
        public Color? GridColor { get; set; }

        [XmlAttribute]
        public LineStyle GridStyle { get; set; }

        [XmlAttribute]
        public double GridLineValue { get; set; }

        [XmlAttribute]
        public Units GridLineUnit { get; set; }

        [XmlAttribute]
        public int Subdivisions { get; set; }
    }

    /// <summary>
    /// Distances are handled in inches internally: a value in the chosen unit times its factor
    /// gives inches. Those inches are then turned into pixels either through the DPI or through the
    /// calibration coefficient.
    /// </summary>
    public class RulerAndGridPreferencesViewModel : ViewModelBase
    {
        /// <summary>
        /// Unit-to-inch factors, each the reciprocal of how many of that unit make an inch, e.g. 1
        /// mm = 1/25.4 in. The same factors also scale the calibration coefficient in
        /// CalculateOffsetWithCalibration.
        /// </summary>
        private const double MillimeterToInch = 0.03937007874015748;

        private const double MicrometerToInch = 3.937007874015748e-05;

        private const double CentimeterToInch = 0.39370078740157477;

        private const double MicroinchToInch = 1E-06;

        private const double MilsToInch = 1E-03;

        /// <summary>
        /// Any factor whose magnitude is below this is treated as zero, so the range checks and the
        /// calibrated division never divide by it.
        /// </summary>
        private const double CoeffTolerance = 1e-08;

        /// <summary>
        /// Opaque grid color used as the registered default for SelectedGridColor and in
        /// ResetSettings.
        /// </summary>
        private static readonly Color DefaultColor = Color.FromArgb(255, 000, 153, 255);

        /// <summary>
        /// Backing field for Calibration; its setter also keeps IsAppliedCalibration in step with
        /// it.
        /// </summary>
        private CalibrationModel calibration;

        private readonly ILanguageService languageService;

        private readonly IMessageService messageService;

        private readonly ISessionSettingsService sessionSettingsService;

        /// <summary>
        /// Catel property registrations: name, type, default value and an optional change callback.
        /// The defaults here (pixels, dashes, zero origins, grid value 20, one subdivision) hold
        /// until LoadSettings overwrites them.
        /// </summary>
        public static readonly PropertyData OkCommandProperty = RegisterProperty("OkCommand", typeof(ICatelCommand), null, null, true, true, true);

        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICatelCommand), null, null, true, true, true);

        public static readonly PropertyData RulerUnitsProperty = RegisterProperty("RulerUnits", typeof(Array), null, null, true, true, true);

        /// <summary>
        /// The three unit properties have callbacks that recompute the matching static factor
        /// whenever the unit changes.
        /// </summary>
        public static readonly PropertyData SelectedHorizontalUnitProperty = RegisterProperty("SelectedHorizontalUnit", typeof(Units), Units.Pixels, OnSelectedHorizontalUnitChanged, true, true, true);

        public static readonly PropertyData SelectedVerticalUnitProperty = RegisterProperty("SelectedVerticalUnit", typeof(Units), Units.Pixels, OnSelectedVerticalUnitChanged, true, true, true);

        public static readonly PropertyData SelectedGridLineUnitProperty = RegisterProperty("SelectedGridLineUnit", typeof(Units), Units.Pixels, OnSelectedGridLineUnitChanged, true, true, true);

        public static readonly PropertyData SelectedGridColorProperty = RegisterProperty("SelectedGridColor", typeof(Color?), DefaultColor, null, true, true, true);

        public static readonly PropertyData SelectedStyleProperty = RegisterProperty("SelectedStyle", typeof(LineStyle), LineStyle.Dashes, null, true, true, true);

        public static readonly PropertyData ColorsProperty = RegisterProperty("Colors", typeof(Array), null, null, true, true, true);

        public static readonly PropertyData HorizontalRulerZeroProperty = RegisterProperty("HorizontalRulerZero", typeof(double), 0.0, null, true, true, true);

        public static readonly PropertyData VerticalRulerZeroProperty = RegisterProperty("VerticalRulerZero", typeof(double), 0.0, null, true, true, true);

        public static readonly PropertyData GridLineValueProperty = RegisterProperty("GridLineValue", typeof(double), 20.0, null, true, true, true);

        public static readonly PropertyData SubdivisionsProperty = RegisterProperty("Subdivisions", typeof(int), 1, null, true, true, true);

        /// <summary>
        /// Its callback rebuilds RulerUnits, so the unit list follows whether a calibration is in
        /// force.
        /// </summary>
        public static readonly PropertyData IsAppliedCalibrationProperty = RegisterProperty("IsAppliedCalibration", typeof(bool), false, OnIsAppliedCalibrationChanged, true, true, true);

        /// <summary>
        /// The order here matters. DPI defaults to 96 when no data is given, and Calibration must
        /// be set before anything reads IsAppliedCalibration. ContentId must be known before
        /// LoadSettings can find stored choices. The static factors are recomputed only after
        /// loading, so they match this instance's units even if another instance changed them.
        /// </summary>
        public RulerAndGridPreferencesViewModel(RulerAndGridDataForViewModel data, ILanguageService languageService, ISessionSettingsService sessionSettingsService, IMessageService messageService)
        {
            this.languageService = languageService;
            this.sessionSettingsService = sessionSettingsService;
            this.messageService = messageService;
            DpiX = 96.0;
            DpiY = 96.0;
            if(data != null)
            {
                ContentId = data.ContentId;
                Calibration = data.Calibration;
                ImageWidth = data.ImageWidth;
                ImageHeight = data.ImageHeight;
                DpiX = data.DpiX;
                DpiY = data.DpiY;
            }

            // When ContentId is null, or no setting is stored, the registered defaults stay in
            // place.
            LoadSettings();

            HorizontalCorrectCoeff = GetCorrectCoeff(SelectedHorizontalUnit);
            VerticalCorrectCoeff = GetCorrectCoeff(SelectedVerticalUnit);
            GridLineCorrectCoeff = GetCorrectCoeff(SelectedGridLineUnit);
            OkCommand = new Command(OkCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            // Fills RulerUnits directly, because the data may be null and then Calibration, with
            // its callback path, is never set.
            UpdateRulerUnits(IsAppliedCalibration);
        }

        /// <summary>
        /// Static, so every instance and every unit-change callback writes the same three values.
        /// They hold inch factors for the horizontal ruler, the vertical ruler and the grid line
        /// unit.
        /// </summary>
        public static double HorizontalCorrectCoeff { get; set; }

        public static double VerticalCorrectCoeff { get; set; }

        public static double GridLineCorrectCoeff { get; set; }

        public bool IsAppliedCalibration
        {
            get { return GetValue<bool>(IsAppliedCalibrationProperty); }

            set { SetValue(IsAppliedCalibrationProperty, value); }
        }

        public double HorizontalRulerZero
        {
            get { return GetValue<double>(HorizontalRulerZeroProperty); }
            set { SetValue(HorizontalRulerZeroProperty, value); }
        }

        public double VerticalRulerZero
        {
            get { return GetValue<double>(VerticalRulerZeroProperty); }
            set { SetValue(VerticalRulerZeroProperty, value); }
        }

        public Units SelectedHorizontalUnit
        {
            get { return GetValue<Units>(SelectedHorizontalUnitProperty); }

            set { SetValue(SelectedHorizontalUnitProperty, value); }
        }

        public Units SelectedVerticalUnit
        {
            get { return GetValue<Units>(SelectedVerticalUnitProperty); }

            set { SetValue(SelectedVerticalUnitProperty, value); }
        }

        public Units SelectedGridLineUnit
        {
            get { return GetValue<Units>(SelectedGridLineUnitProperty); }

            set { SetValue(SelectedGridLineUnitProperty, value); }
        }

        public double GridLineValue
        {
            get { return GetValue<double>(GridLineValueProperty); }
            set { SetValue(GridLineValueProperty, value); }
        }

        public int Subdivisions
        {
            get { return GetValue<int>(SubdivisionsProperty); }
            set { SetValue(SubdivisionsProperty, value); }
        }

        public Color? SelectedGridColor
        {
            get { return GetValue<Color?>(SelectedGridColorProperty); }

            set { SetValue(SelectedGridColorProperty, value); }
        }

        public LineStyle SelectedStyle
        {
            get { return GetValue<LineStyle>(SelectedStyleProperty); }

            set { SetValue(SelectedStyleProperty, value); }
        }
        public ICatelCommand OkCommand
        {
            get { return GetValue<ICatelCommand>(OkCommandProperty); }

            set { SetValue(OkCommandProperty, value); }
        }

        public ICatelCommand CancelCommand
        {
            get { return GetValue<ICatelCommand>(CancelCommandProperty); }

            set { SetValue(CancelCommandProperty, value); }
        }

        public Array RulerUnits
        {
            get { return GetValue<Array>(RulerUnitsProperty); }
            set { SetValue(RulerUnitsProperty, value); }
        }

        /// <summary>
        /// Builds a localization key from three parts joined by colons: the executing assembly's
        /// name, the runtime type name with "ViewModel" removed (here "RulerAndGridPreferences"),
        /// and "Title". The key is then looked up for the current UI culture.
        /// </summary>
        public override string Title
        {
            get
            {
                var titleLocalizingKey = string.Join(":",
                    Assembly.GetExecutingAssembly().GetName().Name,
                    GetType().Name.Replace("ViewModel", string.Empty),
                    "Title");
                return languageService.GetString(titleLocalizingKey, CultureInfo.CurrentUICulture);
            }
        }

        public string ContentId { get; set; }

        /// <summary>
        /// Setting a calibration whose unit is anything other than pixels turns
        /// IsAppliedCalibration on. Null, or a pixel unit, turns it off.
        /// </summary>
        public CalibrationModel Calibration
        {
            get { return calibration; }

            set
            {
                calibration = value;
                if(calibration != null && calibration.Unit != LengthUnit.Pixel)
                {
                    IsAppliedCalibration = true;
                }
                else
                {
                    IsAppliedCalibration = false;
                }
            }
        }

        /// <summary>
        /// Results of OkCommandExecute, in pixels: the ruler origins and the grid step. They stay
        /// at 0 until OK runs, and stay unchanged if the calibrated path returns early.
        /// </summary>
        public double VerticalOffset { get; set; }

        public double HorizontalOffset { get; set; }

        public double GridLineStep { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }

        public double DpiY { get; set; }

        public double DpiX { get; set; }

        /// <summary>
        /// Catel's field validation hook. Each of the three checks clamps its properties into range
        /// and warns, rather than adding entries to validationResults.
        /// </summary>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            base.ValidateFields(validationResults);
            ValidateHorizontalRulerFields();
            ValidateVerticalRulerFields();
            ValidateGridFields();
        }

        /// <summary>
        /// Catel passes the owning instance as sender, so this static callback forwards to the
        /// instance method.
        /// </summary>
        private static void OnIsAppliedCalibrationChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((RulerAndGridPreferencesViewModel)sender).OnIsAppliedCalibrationChanged(e);
        }

        /// <summary>
        /// Returns the factor from the selected unit to inches; pixel and percentage pass
        /// through unchanged. For example, 10 mm gives 10 × 0.03937 = 0.3937 in.
        /// </summary>
        private static double GetCorrectCoeff(Units unit)
        {
            // An unknown unit falls through to the default case and gets a factor of 1, the same
            // as pixels and percents.
            switch(unit)
            {
                case Units.Pixels:
                case Units.Percents:
                    return 1.0;
                case Units.Millimeters:
                    return MillimeterToInch;
                case Units.Micrometers:
                    return MicrometerToInch;
                case Units.Centimeters:
                    return CentimeterToInch;
                case Units.Microinches:
                    return MicroinchToInch;
                case Units.Mils:
                    return MilsToInch;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// These callbacks ignore the sender and write the shared static factor from the new unit
        /// value.
        /// </summary>
        private static void OnSelectedHorizontalUnitChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            HorizontalCorrectCoeff = GetCorrectCoeff((Units)e.NewValue);
        }

        private static void OnSelectedVerticalUnitChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            VerticalCorrectCoeff = GetCorrectCoeff((Units)e.NewValue);
        }

        private static void OnSelectedGridLineUnitChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            GridLineCorrectCoeff = GetCorrectCoeff((Units)e.NewValue);
        }

        /// <summary>
        /// e.NewValue is the new IsAppliedCalibration value, boxed as an object, so it is cast back
        /// to bool.
        /// </summary>
        private void OnIsAppliedCalibrationChanged(AdvancedPropertyChangedEventArgs e)
        {
            UpdateRulerUnits((bool)e.NewValue);
        }

        private void UpdateRulerUnits(bool isCalibrationApplied)
        {
            // With a calibration, every Units value is offered. Without one, microinches,
            // micrometers and mils are left out, and the rest keep their enum order.
            RulerUnits = isCalibrationApplied
                ? Enum.GetValues(typeof(Units))
                : Enum.GetValues(typeof(Units)).OfType<Units>()
                                 .Where(x => !object.Equals(x, Units.Microinches) && !object.Equals(x, Units.Micrometers) && !object.Equals(x, Units.Mils)).ToArray();
        }

        /// <summary>
        /// Allowed range for the horizontal origin: ±500 inches without calibration and ±100 inches
        /// with it, each converted into the selected unit by dividing by the factor. Example:
        /// millimeters without calibration gives 500 / 0.03937 = ±12700 mm; with calibration, ±2540
        /// mm.
        /// </summary>
        private void ValidateHorizontalRulerFields()
        {
            var minGridValue = 0.0;
            var maxGridValue = 0.0;
            var label = languageService.GetString<RulerAndGridPreferencesViewModel>("ValueHorizontalRuler", CultureInfo.CurrentUICulture);
            if(!IsAppliedCalibration)
            {
                minGridValue = Math.Abs(HorizontalCorrectCoeff) < CoeffTolerance ? -500.0 : -500 / HorizontalCorrectCoeff;
                maxGridValue = Math.Abs(HorizontalCorrectCoeff) < CoeffTolerance ? 500.0 : 500 / HorizontalCorrectCoeff;
            }
            else
            {
                minGridValue = Math.Abs(HorizontalCorrectCoeff) < CoeffTolerance ? -100.0 : -100 / HorizontalCorrectCoeff;
                maxGridValue = Math.Abs(HorizontalCorrectCoeff) < CoeffTolerance ? 100.0 : 100 / HorizontalCorrectCoeff;
            }

            // Percent ignores the inch range and is always 0 to 100.
            if(SelectedHorizontalUnit == Units.Percents)
            {
                minGridValue = 0.0;
                maxGridValue = 100.0;
            }
            // For pixels the factor is 1, so the inch range is multiplied by the DPI: at 96 DPI
            // without calibration the limits are ±48000 px.
            if(SelectedHorizontalUnit == Units.Pixels)
            {
                minGridValue *= DpiX;
                maxGridValue *= DpiX;
            }

            // An out-of-range value is replaced by the nearest limit. The warning's text states
            // the bound that was broken. ShowWarningAsync is not awaited, so the clamp takes
            // effect before the message appears.
            if(HorizontalRulerZero < minGridValue)
            {
                HorizontalRulerZero = minGridValue;
                messageService.ShowWarningAsync(string.Format("{0} > {1}", label, minGridValue), "");
            }
            if(HorizontalRulerZero > maxGridValue)
            {
                HorizontalRulerZero = maxGridValue;
                messageService.ShowWarningAsync(string.Format("{0} < {1}", label, maxGridValue), "");
            }
        }

        /// <summary>
        /// Same rules as the horizontal check, using the vertical unit, the vertical factor and
        /// DpiY.
        /// </summary>
        private void ValidateVerticalRulerFields()
        {
            var minGridValue = 0.0;
            var maxGridValue = 0.0;
            var label = languageService.GetString<RulerAndGridPreferencesViewModel>("ValueVerticalRuler", CultureInfo.CurrentUICulture);
            if(!IsAppliedCalibration)
            {
                minGridValue = Math.Abs(VerticalCorrectCoeff) < CoeffTolerance ? -500.0 : -500 / VerticalCorrectCoeff;
                maxGridValue = Math.Abs(VerticalCorrectCoeff) < CoeffTolerance ? 500.0 : 500 / VerticalCorrectCoeff;
            }
            else
            {
                minGridValue = Math.Abs(VerticalCorrectCoeff) < CoeffTolerance ? -100.0 : -100 / VerticalCorrectCoeff;
                maxGridValue = Math.Abs(VerticalCorrectCoeff) < CoeffTolerance ? 100.0 : 100 / VerticalCorrectCoeff;
            }           

            // Percent again overrides the range with 0 to 100.
            if(SelectedVerticalUnit == Units.Percents)
            {
                minGridValue = 0.0;
                maxGridValue = 100.0;
            }
            // For pixels, DpiY turns the inch range into pixels.
            if(SelectedVerticalUnit == Units.Pixels)
            {
                minGridValue *= DpiY;
                maxGridValue *= DpiY;
            }

            // Each bound is clamped and warned about separately; only one of the two tests can be
            // true for a given value.
            if(VerticalRulerZero < minGridValue)
            {
                VerticalRulerZero = minGridValue;
                messageService.ShowWarningAsync(string.Format("{0} > {1}", label, minGridValue), "");
            }

            if(VerticalRulerZero > maxGridValue)
            {
                VerticalRulerZero = maxGridValue;
                messageService.ShowWarningAsync(string.Format("{0} < {1}", label, maxGridValue), "");
            }
        }

        /// <summary>
        /// Range for the grid spacing, in the grid unit. Without calibration it runs from 0.3937 to
        /// 500 divided by the factor, e.g. about 10 to 12700 for millimeters. With calibration the
        /// lower bound is 0.00004 divided by the factor, e.g. about 1.016 µm for micrometers.
        /// Pixels and percents are not scaled by DPI or by image size here.
        /// </summary>
        private void ValidateGridFields()
        {
            var minGridValue = 0.0;
            var maxGridValue = 0.0;  
            var label = languageService.GetString<RulerAndGridPreferencesViewModel>("ValueGrid", CultureInfo.CurrentUICulture);
            // Localized joining word used in the subdivision warning, which reads like "label 1
            // separator 100".
            var separator = languageService.GetString<RulerAndGridPreferencesViewModel>("And", CultureInfo.CurrentUICulture);

            if(!IsAppliedCalibration)
            {
                minGridValue = Math.Abs(GridLineCorrectCoeff) < CoeffTolerance ? 0.3937 : 0.3937 / GridLineCorrectCoeff;
                maxGridValue = Math.Abs(GridLineCorrectCoeff) < CoeffTolerance ? 500.0 : 500 / GridLineCorrectCoeff;
            }
            else
            {
                minGridValue = Math.Abs(GridLineCorrectCoeff) < CoeffTolerance ? 0.00004 : 0.00004 / GridLineCorrectCoeff;
                maxGridValue = Math.Abs(GridLineCorrectCoeff) < CoeffTolerance ? 500.0 : 500 / GridLineCorrectCoeff;
            }

            if(GridLineValue < minGridValue)
            {
                GridLineValue = minGridValue;
                messageService.ShowWarningAsync(string.Format("{0} > {1}", label, minGridValue), "");
            }
            if(GridLineValue > maxGridValue)
            {
                GridLineValue = maxGridValue;
                messageService.ShowWarningAsync(string.Format("{0} < {1}", label, maxGridValue), "");
            }

            // A subdivision count outside 1 to 100 is reset to 1, not clamped to the nearer bound.
            if(Subdivisions < 1 || Subdivisions > 100)
            {
                Subdivisions = 1;
                messageService.ShowWarningAsync(string.Format("{0} {1} {2} {3}", label, 1, separator, 100), "");
            }
        }

        /// <summary>
        /// Uses the same test as the Calibration setter to pick how offsets are computed. It then
        /// saves the current choices and closes with a positive result. Nothing here re-runs
        /// validation.
        /// </summary>
        private async void OkCommandExecute()
        {
            if(Calibration == null || Calibration.Unit == LengthUnit.Pixel)
            {
                CalculateOffsetWithoutCalibration();
            }
            else
            {
                CalculateOffsetWithCalibration();
            }
            SaveSessionSettings();
            await CloseViewModelAsync(true);
        }

        /// <summary>
        /// Converts each value to inches with its factor, then to pixels. Example: a 10 mm origin
        /// gives 0.3937 in × 96 DPI ≈ 37.8 px. A pixel value passes through unchanged, since its
        /// factor is 1.
        /// </summary>
        private void CalculateOffsetWithoutCalibration()
        {
            HorizontalOffset = HorizontalRulerZero * HorizontalCorrectCoeff;
            if(SelectedHorizontalUnit == Units.Percents)
            {
                // For percent the factor is 1, so 25% of an 800 px wide image gives 200 px.
                HorizontalOffset = HorizontalOffset * ImageWidth / 100.0;
            }
            else if(SelectedHorizontalUnit != Units.Pixels)
            {
                HorizontalOffset *= DpiX;
            }

            VerticalOffset = VerticalRulerZero * VerticalCorrectCoeff;
            if(SelectedVerticalUnit == Units.Percents)
            {
                VerticalOffset = VerticalOffset * ImageHeight / 100.0;
            }
            else if(SelectedVerticalUnit != Units.Pixels)
            {
                VerticalOffset *= DpiY;
            }

            // The grid step uses ImageWidth and DpiX, whichever axis the grid lines run along.
            GridLineStep = GridLineValue * GridLineCorrectCoeff;
            if(SelectedGridLineUnit == Units.Percents)
            {
                GridLineStep = GridLineStep * ImageWidth / 100.0;
            }
            else if(SelectedGridLineUnit != Units.Pixels)
            {
                GridLineStep *= DpiX;
            }
        }

        /// <summary>
        /// Turns the calibration's unit into inches as well; dividing the value in inches by that
        /// product gives pixels. Example: a millimeter calibration with coefficient 0.01 gives 0.01
        /// × 0.03937 = 0.0003937. A 5 mm origin is 0.19685 in, and 0.19685 / 0.0003937 = 500 px,
        /// the same as 5 / 0.01.
        /// </summary>
        private void CalculateOffsetWithCalibration()
        {
            if(Calibration == null)
            {
                return;
            }

            var coeff = 1.0;
            // A calibration unit not listed here, such as pixels, leaves the factor at 1.0.
            // OkCommandExecute only sends non-pixel calibrations here.
            switch(Calibration.Unit)
            {
                case LengthUnit.Centimeter:
                {
                    coeff = Calibration.Coefficient * CentimeterToInch;
                    break;
                }
                case LengthUnit.Millimeter:
                {
                    coeff = Calibration.Coefficient * MillimeterToInch;
                    break;
                }
                case LengthUnit.Micrometer:
                {
                    coeff = Calibration.Coefficient * MicrometerToInch;
                    break;
                }
                case LengthUnit.Mil:
                {
                    coeff = Calibration.Coefficient * MilsToInch;
                    break;
                }
                case LengthUnit.Inch:
                {
                    coeff = Calibration.Coefficient;
                    break;
                }
                case LengthUnit.Uinc:
                {
                    coeff = Calibration.Coefficient * MicroinchToInch;
                    break;
                }
            }

            // A near-zero product would make the divisions below blow up. The method then returns,
            // leaving the offsets and step as they were.
            if(Math.Abs(coeff) < CoeffTolerance)
            {
                return;
            }

            HorizontalOffset = HorizontalRulerZero * HorizontalCorrectCoeff;
            // Pixel values are not divided by the factor, and a percentage is scaled by the image
            // size as without calibration.
            if(SelectedHorizontalUnit == Units.Percents)
            {
                HorizontalOffset = HorizontalOffset * ImageWidth / 100.0;
            }
            else if(SelectedHorizontalUnit != Units.Pixels)
            {
                HorizontalOffset /= coeff;
            }

            // The vertical origin follows the same rules, using ImageHeight for percent.
            VerticalOffset = VerticalRulerZero * VerticalCorrectCoeff;
            if(SelectedVerticalUnit == Units.Percents)
            {
                VerticalOffset = VerticalOffset * ImageHeight / 100.0;
            }
            else if(SelectedVerticalUnit != Units.Pixels)
            {
                VerticalOffset /= coeff;
            }

            // As in the uncalibrated path, a percent grid step is taken from ImageWidth.
            GridLineStep = GridLineValue * GridLineCorrectCoeff;
            if(SelectedGridLineUnit == Units.Percents)
            {
                GridLineStep = GridLineStep * ImageWidth / 100.0;
            }
            else if(SelectedGridLineUnit != Units.Pixels)
            {
                GridLineStep /= coeff;
            }
        }

        /// <summary>
        /// Closes with a negative result, without saving or computing offsets.
        /// </summary>
        private async void CancelCommandExecute()
        {
            await CloseViewModelAsync(false);
        }

        /// <summary>
        /// Settings are keyed by ContentId, so without one nothing can be looked up.
        /// </summary>
        private void LoadSettings()
        {
            if(ContentId == null)
            {
                return;
            }
            var settings = sessionSettingsService.GetSetting<RulerAndGridPreferencesSettings>(ContentId);
            LoadSettings(settings);
        }

        /// <summary>
        /// Assigning the units here fires their change callbacks, which rewrite the shared static
        /// factors. The constructor recomputes them right after anyway.
        /// </summary>
        private void LoadSettings(RulerAndGridPreferencesSettings settings)
        {
            if(settings == null)
            {
                return;
            }
            HorizontalRulerZero = settings.HorizontalRulerZero;
            SelectedHorizontalUnit = settings.HorizontalUnit;
            VerticalRulerZero = settings.VerticalRulerZero;
            SelectedVerticalUnit = settings.VerticalUnit;
            SelectedGridColor = settings.GridColor;
            SelectedStyle = settings.GridStyle;
            GridLineValue = settings.GridLineValue;
            SelectedGridLineUnit = settings.GridLineUnit;
            Subdivisions = settings.Subdivisions;
        }

        /// <summary>
        /// Stores a fresh snapshot under ContentId, replacing whatever was read by LoadSettings.
        /// </summary>
        private void SaveSessionSettings()
        {
            var rulerAndGridPreferencesSettings = CreateSettings();
            sessionSettingsService.SaveSetting(ContentId, rulerAndGridPreferencesSettings);
        }

        /// <summary>
        /// Copies exactly the nine values that LoadSettings restores, so a save followed by a load
        /// round-trips them.
        /// </summary>
        private RulerAndGridPreferencesSettings CreateSettings()
        {
            return new RulerAndGridPreferencesSettings
            {
                HorizontalRulerZero = HorizontalRulerZero,
                HorizontalUnit = SelectedHorizontalUnit,
                VerticalRulerZero = VerticalRulerZero,
                VerticalUnit = SelectedVerticalUnit,
                GridColor = SelectedGridColor,
                GridStyle = SelectedStyle,
                GridLineValue = GridLineValue,
                GridLineUnit = SelectedGridLineUnit,
                Subdivisions = Subdivisions
            };
        }

        /// <summary>
        /// Builds settings equal to the registered property defaults, including DefaultColor and a
        /// grid value of 20 px.
        /// </summary>
        private RulerAndGridPreferencesSettings ResetSettings()
        {

            return new RulerAndGridPreferencesSettings
            {
                HorizontalRulerZero = 0,
                HorizontalUnit = Units.Pixels,
                VerticalRulerZero = 0,
                VerticalUnit = Units.Pixels,
                GridColor = DefaultColor,
                GridStyle = LineStyle.Dashes,
                GridLineValue = 20,
                GridLineUnit = Units.Pixels,
                Subdivisions = 1
            };
        }
    }
}
