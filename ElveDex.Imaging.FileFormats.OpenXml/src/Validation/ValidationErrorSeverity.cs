/*
 * Grades a validation problem as a hard error or a warning.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    public enum ValidationErrorSeverity
    {
        Error, Warning
    }
}
