// Stands in for AForge.Imaging.Filters' IFilter and IInPlaceFilter, with the UnmanagedImage
// overloads that ElveDex calls, and the base that the stand-in filters share.
namespace AForge.Imaging.Filters
{
    public interface IFilter
    {
        UnmanagedImage Apply(UnmanagedImage image);
    }

    public interface IInPlaceFilter
    {
        void ApplyInPlace(UnmanagedImage image);
    }

    /// <summary>
    /// Apply works on a copy and leaves the source untouched; both check the pixel format first.
    /// </summary>
    public abstract class PixelFilter : IFilter, IInPlaceFilter
    {
        public UnmanagedImage Apply(UnmanagedImage image)
        {
            Open(image);
            UnmanagedImage result = image.Clone();
            Process(Open(result));
            return result;
        }

        public void ApplyInPlace(UnmanagedImage image)
        {
            Process(Open(image));
        }

        internal virtual Pixels Open(UnmanagedImage image)
        {
            return new Pixels(image);
        }

        internal abstract void Process(Pixels pixels);
    }
}
