/*
 * Wraps a package part whose content is a CalibrationElement and adds nothing to the generic
 * element-part base.
 */
using System.IO.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.Calibration;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public sealed class MvisxCalibrationPart : MvisxElementPart<CalibrationElement>
    {
        /// <summary>
        /// This (package, part, id) signature is the one the container's part factory looks up by
        /// reflection, so it may stay internal.
        /// </summary>
        internal MvisxCalibrationPart(MvisxPackage package, PackagePart part, string id)
            : base(package, part, id)
        {
        }
    }
}
