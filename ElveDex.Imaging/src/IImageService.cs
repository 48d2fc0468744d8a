/*
 * Path-based image service: reads files into ImageModels, writes them with optional MIME type and
 * options, checks writability, and renders a model to a BitmapSource.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging
{
    public interface IImageService
    {
        Task<ImageModel> ReadImageAsync(string path);

        Task WriteImageAsync(ImageModel imageModel, string path, string mimeType = null, IDictionary<string, object> options = null);

        bool CanWriteFormat(string path, string mimeType = null);

        BitmapSource CreateBitmap(ImageModel imageModel, string mimeType, IDictionary<string, object> options);
    }
}
