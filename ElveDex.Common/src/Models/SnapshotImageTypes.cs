/*
 * Image formats offered for snapshots, with Mvisx first as the default.
 */
namespace ElveDex.Common.Models
{
    public enum SnapshotImageTypes
    {
        Mvisx,
        Jpeg,
        Png,
        Tiff,
        Bmp
    }
}
