/*
 * Holds the culture for one validation run. The constructor sets it once, and callers can read it
 * but cannot replace it.
 */
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;
using System.Globalization;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    internal class ValidationContext
    {
        public ValidationContext(CultureInfo culture)
        {
            Culture = culture;
        }

        public CultureInfo Culture { get; private set; }
    }
}
