/*
 * Writes an image report in the requested format to a caller-supplied stream, combining a
 * System.Drawing bitmap with measurements and calibration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ElveDex.Imaging.Models;
using ElveDex.Common.Models;
using System.Drawing;

namespace ElveDex.Imaging.UI.Services
{
    public interface IReportService
    {
        void BuildImageReport(Stream stream, string format, Bitmap bitmap,
                              IEnumerable<MeasurementModelBase> measurements,
                              CalibrationModel calibration);

        /// <summary>
        /// Takes a function that produces the Bitmap instead of a ready bitmap; what its object
        /// argument carries is left to the implementation.
        /// </summary>
        void BuildImageReport(Stream stream, string format,
                              Func<object, Bitmap> bitmapProvider,
                              IEnumerable<MeasurementModelBase> measurements,
                              CalibrationModel calibration);
    }
}
