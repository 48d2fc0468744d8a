/*
 * Builds a report of an image and a table of its measurements and writes it to a stream in the
 * requested format. The constructor fills a type-to-name dictionary of localized tool names once.
 * BuildImageReport then lays out the report through CreateImageReport and binds the bitmap to
 * "image1" and a projection of the measurements to "list1", scaling lengths by the calibration
 * coefficient. Report.Build then renders the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Catel.Services;
using ElveDex.Common.Exceptions;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Imaging.Models;
using ElveDex.Reports;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.ReportItems;

namespace ElveDex.Imaging.UI.Services
{
    public class ReportService : IReportService
    {
        private readonly ILanguageService languageService;
        private readonly IDisplayService displayService;

        /// <summary>
        /// Adds one localized display name for each measurement model type. Dictionary.Add throws
        /// on a duplicate key, so this runs only once per instance, from the constructor.
        /// </summary>
        private void GetMeasurementsNames()
        {
            measurementModelFriendlyName.Add(typeof(LineMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:LineMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(ParallelMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:ParallelMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(PolylineMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:PolylineMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(AngleMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:AngleMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(LinearAngleMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:LinearAngleMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(CircleDMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:CircleDMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(CircleMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:CircleMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(CircleTMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:CircleTMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(EllipseMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:EllipseMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(RectangleMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:RectangleMeasurementControlToolDisplayName"));
            measurementModelFriendlyName.Add(typeof(PolygonMeasurementModel), languageService.GetString("ElveDex.Imaging:Tools:PolygonMeasurementControlToolDisplayName"));
        }

        /// <summary>
        /// Lookups use the exact runtime type, so a measurement of a type not listed here,
        /// including a subclass of a listed one, shows as "Unknown".
        /// </summary>
        private readonly Dictionary<Type, string> measurementModelFriendlyName = new Dictionary<Type, string>();

        public ReportService(ILanguageService languageService, IDisplayService displayService)
        {
            this.languageService = languageService;
            this.displayService = displayService;
            // The dictionary already exists at this point because field initializers run before
            // the constructor body, and languageService is assigned just above.
            GetMeasurementsNames();
        }

        /// <summary>
        /// Wraps an already available bitmap in a delegate that ignores its state argument and
        /// always returns that same instance.
        /// </summary>
        public void BuildImageReport(Stream stream, string format, Bitmap bitmapProvider, IEnumerable<MeasurementModelBase> measurements, CalibrationModel calibration)
        {
            BuildImageReport(stream, format, new Func<object, Bitmap>(state => bitmapProvider), measurements, calibration);
        }

        public void BuildImageReport(Stream stream, string format, Func<object, Bitmap> bitmapProvider, IEnumerable<MeasurementModelBase> measurements, CalibrationModel calibration)
        {
            var dpi = displayService.DpiX;
            // A null calibration leaves values in raw units with a coefficient of 1. Otherwise
            // lengths are multiplied by Coefficient and areas by its square, so a coefficient of
            // 0.5 turns a width of 40 into 20 and an area of 400 into 100.
            double calibrationCoefficient = calibration?.Coefficient ?? 1;

            var report = CreateImageReport(calibration);
            // These parameter names must match the DataSourceName values in CreateImageReport:
            // "image1" for the Image item and "list1" for the Table.
            report.Parameters.Add(new Parameter { Name = "image1", ValueProvider = bitmapProvider });

            // Each row's property names match the table columns' DataSource strings, and Angle is
            // left unscaled. The projection is lazy, so the rows are computed only when list1 is
            // enumerated. A null measurements sequence leaves Value null.
            report.Parameters.Add(new Parameter
            {
                Name = "list1",
                Value = measurements?.Select(x => new
                {
                    Tool = measurementModelFriendlyName.ContainsKey(x.GetType()) ? measurementModelFriendlyName[x.GetType()] : "Unknown",
                    Id = x.UserId,
                    Width = ValueToString(x.Width * calibrationCoefficient),
                    Height = ValueToString(x.Height * calibrationCoefficient),
                    Area = ValueToString(x.Area * calibrationCoefficient * calibrationCoefficient),
                    Perimeter = ValueToString(x.Perimeter * calibrationCoefficient),
                    Angle = ValueToString(x.Angle),
                    Radius = ValueToString(x.Radius * calibrationCoefficient),
                    Length = ValueToString(x.Length * calibrationCoefficient),
                    Distance = ValueToString(x.Distance * calibrationCoefficient),
                })
            });

            report.Build(format, stream);
        }

        private string ValueToString(double value)
        {
            // Two decimals in invariant culture, so 3.14159 becomes "3.14" on every locale, and
            // NaN becomes an empty cell instead of "NaN".
            return double.IsNaN(value) ? "" : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", value);
        }

        /// <summary>
        /// Lays out an image followed by a ten-column table, and each column's DataSource names a
        /// property of the rows built in BuildImageReport.
        /// </summary>
        private Report CreateImageReport(CalibrationModel calibration)
        {
            // The unit is appended to captions, so with no calibration they end in a space and the
            // Area caption becomes "Area *". Otherwise Area shows the unit as unit*unit.
            var units = calibration != null ? calibration.Unit.ToLocalizedShortDescription() : string.Empty;
            return new Report
            {
                Items =
                {
                    new ElveDex.Reports.ReportItems.Image{ DataSourceName = "image1" },
                    new Table
                    {
                        DataSourceName = "list1",

                        Columns = new TableColumn[]
                        {
                            new TableColumn(){ Caption = languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Type"), DataSource = "Tool", ColumnType = CellValueType.String},
                            new TableColumn(){ Caption = languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Name"), DataSource = "Id", ColumnType = CellValueType.String},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Width")} {units}", DataSource = "Width", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Height")} {units}", DataSource = "Height", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Area")} {units}*{units}", DataSource = "Area", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Perimeter")} {units}", DataSource = "Perimeter", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Angle")}", DataSource = "Angle", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Radius")} {units}", DataSource = "Radius", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Length")} {units}", DataSource = "Length", ColumnType = CellValueType.Number},
                            new TableColumn(){ Caption = $"{languageService.GetString("ElveDex.Imaging.UI:MeasurementResults:Distance")} {units}", DataSource = "Distance", ColumnType = CellValueType.Number},
                        }
                    }
                }
            };
        }
    }
}
