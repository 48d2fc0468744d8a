using System;
using System.IO;
using System.Threading.Tasks;
using Ionic.Zlib;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Сериализует и десериализует объект, с последующим сжатием потока в GZIP.
    /// </summary>
    internal class CompressingSerializer : IContextSerializer
    {
        // members

        private readonly IContextSerializer serializer;

        private readonly CompressionLevel compressionLevel;

        // constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="CompressingSerializer"/>.
        /// </summary>
        /// <param name="serializer">Сериализатор, который будет обернут.</param>
        /// <param name="compressionLevel">Степень сжатия сериализованного объекта.</param>
        /// <exception cref="ArgumentNullException"/>
        public CompressingSerializer(IContextSerializer serializer, CompressionLevel compressionLevel = CompressionLevel.Default)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
            this.serializer = serializer;
            this.compressionLevel = compressionLevel;
        }

        // methods

        /// <summary>
        /// Сериализует заданный объект и записывает в переданный поток.
        /// </summary>
        /// <param name="stream">Поток, куда будут записаны данные.</param>
        /// <param name="data">Объект, который сериализуется.</param>
        public async Task SerializeAsync(Stream stream, object data)
        {
            // The final true argument leaves the caller's stream open after the GZIP stream is
            // disposed, because the chunk owns that stream and later writes reuse it.
            using (var compressingStream = new GZipStream(stream, CompressionMode.Compress, this.compressionLevel, true))
            {
                await this.serializer.SerializeAsync(compressingStream, data);
                // Disposing the GZIP stream writes the trailer, so the compressed data is complete
                // only once the using block ends.
                await compressingStream.FlushAsync();
            }
            // The outer flush comes after the block so that it also pushes the trailer written on
            // dispose.
            await stream.FlushAsync();
        }

        /// <summary>
        /// Десериализует объект из заданного потока.
        /// </summary>
        /// <param name="stream">Поток, из которого будут прочитаны данные.</param>
        /// <returns>Десериализованный объект.</returns>
        public async Task<object> DeserializeAsync(Stream stream)
        {
            // The stream is left open for later reads. The compression level has no effect when
            // decompressing.
            using (var decompressingStream = new GZipStream(stream, CompressionMode.Decompress, this.compressionLevel, true))
            {
                return await this.serializer.DeserializeAsync(decompressingStream);
            }
        }
    }
}
