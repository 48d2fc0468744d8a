/*
 * Known format versions; Unknown is zero and Version_1_0 is 10000.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties
{
    public enum FormatVersion
    {
        Unknown,
        Version_1_0 = 10000
    }
}
