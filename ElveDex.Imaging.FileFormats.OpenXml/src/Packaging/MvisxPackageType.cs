/*
 * Whether a package is standalone or linked.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public enum MvisxPackageType
    {
        Standalone, Linked
    }
}
