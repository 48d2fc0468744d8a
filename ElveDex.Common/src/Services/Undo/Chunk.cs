using System;
using System.IO;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Представляет кусок выделенной памяти для контекста действий (undo/redo).
    /// </summary>
    internal class Chunk : IChunk, IDisposable
    {
        // constructors

        /// <summary>
        /// Создает новый экземпляр <see cref="Chunk"/>.
        /// </summary>
        /// <param name="undoStream">Поток, где будет храниться контекст отмены действия.</param>
        /// <param name="redoStream">Поток, где будет храниться контекст выполнения действия.</param>
        /// <param name="closeStreamsOnDispose">Указывает, следует ли закрывать потоки при высвобождении памяти.</param>
        /// <exception cref="ArgumentNullException"/>
        public Chunk(Stream undoStream, Stream redoStream, bool closeStreamsOnDispose = true)
        {
            if (undoStream == null)
            {
                throw new ArgumentNullException("undoStream");
            }
            if (redoStream == null)
            {
                throw new ArgumentNullException("redoStream");
            }

            this.closeStreamsOnDispose = closeStreamsOnDispose;
            this.UndoStream = undoStream;
            this.RedoStream = redoStream;
        }

        // members

        private readonly bool closeStreamsOnDispose;

        private bool disposed;

        /// <summary>
        /// The count starts at zero, so a chunk that never received AddRef is never disposed
        /// through Release.
        /// </summary>
        private int refCount;

        // properties

        /// <summary>
        /// Возвращает поток, где храниться контекст отмены действия.
        /// </summary>
        public Stream UndoStream { get; private set; }

        /// <summary>
        /// Возвращает поток, где храниться контекст выполнения действия.
        /// </summary>
        public Stream RedoStream { get; private set; }

        /// <summary>
        /// Возвращает значение, которое указывает, пустой ли объект
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // This is true only when both streams are empty.
                return this.TotalLength == 0;
            }
        }

        /// <summary>
        /// Возвращает общий размер, затрачиваемый на хранение контекста действий (undo/redo).
        /// </summary>
        public long TotalLength
        {
            get
            {
                return this.UndoStream.Length + this.RedoStream.Length;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее, выделена ли память для блока хранения или он уже был высвобожден.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return !this.disposed;
            }
        }

        /// <summary>
        /// Для внутреннего пользования. Возвращает кол-во ссылок на блок, в данный момент действующих.
        /// </summary>
        public int RefCount
        {
            get
            {
                return this.refCount;
            }
        }

        // methods

        /// <summary>
        /// Добавляет одну ссылку, которая означает, что блок используется.
        /// </summary>
        /// <exception cref="ObjectDisposedException"/>
        public void AddRef()
        {
            // A disposed chunk cannot be revived. Adding a reference after the count reached zero
            // throws.
            if (this.disposed)
            {
                throw new ObjectDisposedException("chunk");
            }
            this.refCount++;
        }

        /// <summary>
        /// Уменьшает кол-во ссылок. Когда будет достигнуто нулевое кол-во, память будет высвобождена.
        /// </summary>
        /// <exception cref="InvalidOperationException"/>
        public void Release()
        {
            // This guard catches an unbalanced Release before the count goes negative.
            if (this.refCount <= 0)
            {
                throw new InvalidOperationException("Release was called more times than AddRef");
            }
            // The last Release disposes the chunk. An AddRef after that throws.
            if (--this.refCount == 0)
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// Высвобождает выделенную память для хранилища действий (undo/redo). Когда <see cref="Chunk.RefCount"/> равен нулю, происходит вызов данного метода.
        /// </summary>
        public void Dispose()
        {
            // This makes Dispose idempotent, so a direct call followed by Release dropping to zero
            // closes the streams and raises Disposed only once.
            if (this.disposed)
            {
                return;
            }

            // The flag is set before the streams are closed, so IsAvailable is already false when
            // Disposed handlers run.
            this.disposed = true;
            // When the flag is false the caller keeps ownership of the streams, and they stay open
            // after disposal.
            if (this.closeStreamsOnDispose)
            {
                this.UndoStream.Dispose();
                this.RedoStream.Dispose();
            }

            // The handler is copied to a local first so that an unsubscribe between the check and
            // the call cannot cause a null invoke.
            var handler = this.Disposed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler Disposed;
    }
}
