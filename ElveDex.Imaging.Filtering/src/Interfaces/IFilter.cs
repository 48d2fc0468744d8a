/*
 * Contract of a filter that turns an UnmanagedImage into a result image.
 */
using AForge.Imaging;

namespace ElveDex.Imaging.Filtering.Interfaces
{
    public interface IFilter
    {
        UnmanagedImage Apply(UnmanagedImage image);
    }
}
