using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Writes and reads an action context with the BinaryFormatter, so contexts must be
    /// [Serializable]. The work is done synchronously on the calling thread.
    /// </summary>
    internal class BinaryFormatterSerializer : IContextSerializer
    {
        public Task SerializeAsync(Stream stream, object data)
        {
            new BinaryFormatter().Serialize(stream, data);
            return Task.FromResult<object>(null);
        }

        public Task<object> DeserializeAsync(Stream stream)
        {
            return Task.FromResult(new BinaryFormatter().Deserialize(stream));
        }
    }
}
