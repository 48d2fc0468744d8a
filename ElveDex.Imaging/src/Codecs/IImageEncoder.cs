/*
 * Contract for encoders that write an ImageModel to a stream or build a CreateImageResult from it,
 * both driven by a string-keyed option dictionary whose defaults come from GetDefaultOptions.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Codecs
{
    public interface IImageEncoder 
    {
        Task WriteAsync(ImageModel image, Stream stream, IDictionary<string, object> options);

        IDictionary<string, object> GetDefaultOptions();

        CreateImageResult CreateImage(ImageModel imageModel, IDictionary<string, object> options);
    }    
}
