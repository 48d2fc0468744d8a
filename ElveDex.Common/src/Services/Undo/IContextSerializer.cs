/*
 * Writes an object to a stream and reads one back, both asynchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    internal interface IContextSerializer
    {
        Task SerializeAsync(Stream stream, object data);
        Task<object> DeserializeAsync(Stream stream);
    }
}
