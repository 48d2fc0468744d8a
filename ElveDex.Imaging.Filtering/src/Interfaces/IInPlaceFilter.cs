/*
 * Contract of a filter that changes an UnmanagedImage's pixels where they are.
 */
using AForge.Imaging;

namespace ElveDex.Imaging.Filtering.Interfaces
{
    public interface IInPlaceFilter
    {
        void ApplyInPlace(UnmanagedImage image);
    }
}
