/*
 * File versioning modes; Unknown is the zero default.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties
{
    public enum FileVersioning
    {
        Unknown,
        None,
        Incremental
    }
}
