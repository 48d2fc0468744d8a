/*
 * Contract for reading an image stream into an ImageModel asynchronously.
 */
using System.IO;
using System.Threading.Tasks;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Codecs
{
    internal interface IImageDecoder
    {
        Task<ImageModel> ReadAsync(Stream stream);
    }
}
