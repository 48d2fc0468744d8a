using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Представляет собой контекст действия, который хранит данные в потоках.
    /// </summary>
    internal class UndoRedoContextProxy : IDisposable
    {
        // constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="UndoRedoContextProxy"/>.
        /// </summary>
        /// <param name="chunk">Блок данных, где находятся потоки.</param>
        /// <param name="serializer">Сериализатор для данных, находящихся в потоках.</param>
        /// <exception cref="ArgumentNullException"/>
        public UndoRedoContextProxy(IChunk chunk, IContextSerializer serializer)
        {
            if (chunk == null)
            {
                throw new ArgumentNullException("chunk");
            }
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }

            this.chunk = chunk;
            this.serializer = serializer;

            // Each proxy writes only past the stream positions captured here, so several proxies
            // can share one chunk at different offsets.
            this.redoOffset = chunk.RedoStream.Position;
            this.undoOffset = chunk.UndoStream.Position;

            // The proxy holds one reference, and Dispose releases it. Each proxy must be disposed
            // exactly once, or the chunk is either never freed or Release throws.
            chunk.AddRef();
        }

        // members

        private readonly IChunk chunk;

        private readonly IContextSerializer serializer;

        private readonly long redoOffset;

        private readonly long undoOffset;

        /// <summary>
        /// A null field means nothing has been stored yet. The object itself is held weakly, so the
        /// serialized stream remains the real copy.
        /// </summary>
        private WeakReference redoContext;

        private WeakReference undoContext;

        // methods

        /// <summary>
        /// Извлекает контекст выполнения действия из потока.
        /// </summary>
        /// <returns>Объект, представляющий контекст действия.</returns>
        /// <exception cref="ObjectDisposedException"/>
        public async Task<object> GetRedoContextAsync()
        {
            // Only a null field means no data was set. A weak reference whose target has been
            // collected is not checked, so the context is always deserialized from the stream.
            if (this.redoContext == null)
            {
                return null;
            }

            if (!this.chunk.IsAvailable)
            {
                throw new ObjectDisposedException("chunk");
            }

            this.chunk.RedoStream.Position = this.redoOffset;
            var data = await this.serializer.DeserializeAsync(this.chunk.RedoStream);
            this.redoContext = data != null ? new WeakReference(data) : null;

            return data;
        }

        /// <summary>
        /// Записывает контекст выполнения действия в поток.
        /// </summary>
        /// <param name="data">Объект, представляющий контекст действия.</param>
        public async Task SetRedoContextAsync(object data)
        {
            if (data == null)
            {
                // Setting null truncates the stream back to this proxy's offset, which also drops
                // any data written after it.
                this.chunk.RedoStream.SetLength(this.redoOffset);
                this.redoContext = null;
                return;
            }

            // A new write overwrites from the offset without truncating first, so a shorter
            // payload may leave old bytes after it.
            this.chunk.RedoStream.Position = this.redoOffset;
            await this.serializer.SerializeAsync(this.chunk.RedoStream, data);
            this.redoContext = new WeakReference(data);
        }

        /// <summary>
        /// Извлекает контекст отмены действия из потока.
        /// </summary>
        /// <returns>Объект, представляющий контекст действия.</returns>
        /// <exception cref="ObjectDisposedException"/>
        public async Task<object> GetUndoContextAsync()
        {
            if (this.undoContext == null)
            {
                return null;
            }

            if (!this.chunk.IsAvailable)
            {
                throw new ObjectDisposedException("chunk");
            }

            this.chunk.UndoStream.Position = this.undoOffset;
            var data = await this.serializer.DeserializeAsync(this.chunk.UndoStream);
            this.undoContext = data != null ? new WeakReference(data) : null;

            return data;
        }

        /// <summary>
        /// Записывает контекст отмены действия в поток.
        /// </summary>
        /// <param name="data">Объект, представляющий контекст действия.</param>
        public async Task SetUndoContextAsync(object data)
        {
            if (data == null)
            {
                this.chunk.UndoStream.SetLength(this.undoOffset);
                this.undoContext = null;
                return;
            }

            this.chunk.UndoStream.Position = this.undoOffset;
            await this.serializer.SerializeAsync(this.chunk.UndoStream, data);
            this.undoContext = new WeakReference(data);
        }

        /// <summary>
        /// The chunk is only released here. Its streams close only when the last reference goes
        /// away.
        /// </summary>
        public void Dispose()
        {
            this.chunk.Release();
        }
    }
}
