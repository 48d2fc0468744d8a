/*
 * Decodes any image WPF's WIC decoders accept, awaiting the decoder's download events through a
 * TaskCompletionSource and returning only the first frame, recopied at 96 DPI.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Codecs
{
    internal class WicImageDecoder : IImageDecoder
    {
        public async Task<ImageModel> ReadAsync(Stream stream)
        {
            var tcs = new TaskCompletionSource<IList<BitmapFrame>>();
            var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.None);

            // Handlers are attached before the IsDownloading check so a download ending in between
            // is not missed; TrySet calls let whichever path finishes first win without throwing.
            decoder.DownloadCompleted += (s, e) => tcs.TrySetResult(decoder.Frames);
            decoder.DownloadFailed += (s, e) => tcs.TrySetException(e.ErrorException);

            // The download may already have finished
            if (!decoder.IsDownloading)
            {
                tcs.TrySetResult(decoder.Frames);
            }

            IList<BitmapFrame> frames = await tcs.Task;

            var first = frames[0];
            // Average of both axes, e.g. 72 and 96 DPI give 84.
            double resolution = ((first.DpiX + first.DpiY) / 2.0d);

            using (var convertedImage = new DpiConvertedImage(96.0, 96.0) { Source = first })
            {
                var model = new ImageModel() { ImageLayer = new WriteableBitmap(convertedImage), Resolution = resolution };
                model.ClearDirtyFlag();
                return model;
            }
        }
    }
}
