namespace ElveDex.Imaging.Filtering.UI
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using AForge.Imaging;
    using Filtering.Interfaces;

    /// <summary>
    /// Runs in-place filters on the pixels of a WriteableBitmap.
    /// </summary>
    public static class FilterExtension
    {
        /// <summary>
        /// The filter works straight on the back buffer where its layout matches the filter's
        /// format, else on a copy that is written back. The bitmap is read on the calling thread;
        /// only the filter runs on a worker thread.
        /// </summary>
        public static async Task ApplyInPlaceAsync(this IInPlaceFilter filter, WriteableBitmap bitmap, IProgress<double> progress)
        {
            UnmanagedImage image;
            bool sharesBackBuffer = bitmap.ToUnmanagedImage(true, out image);
            if (!sharesBackBuffer)
            {
                bitmap.ToUnmanagedImage(false, out image);
            }

            using (image)
            {
                await Task.Run(() => filter.ApplyInPlace(image));

                if (!sharesBackBuffer)
                {
                    image.CopyTo(bitmap);
                }
            }
        }
    }
}
