using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nito.AsyncEx;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// Creates chunks as pairs of temporary files in one folder and hands them out through
    /// providers, one per undo manager. All providers share one lock. Before a new chunk is made,
    /// the eviction policy is asked about all current chunks; while it demands eviction, the
    /// provider owning the oldest chunk is asked to drop one step.
    /// </summary>
    internal class ChunkManager
    {
        private readonly string path;

        private readonly IChunkEvictionPolicy evictionPolicy;

        private readonly AsyncLock @lock = new AsyncLock();

        private readonly object sync = new object();

        /// <summary>
        /// Live chunks in creation order, oldest first, with the provider that owns each.
        /// </summary>
        private readonly List<KeyValuePair<IChunk, ChunkProvider>> chunks = new List<KeyValuePair<IChunk, ChunkProvider>>();

        public ChunkManager(string path, IChunkEvictionPolicy evictionPolicy)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            if (evictionPolicy == null)
            {
                throw new ArgumentNullException("evictionPolicy");
            }

            this.path = path;
            this.evictionPolicy = evictionPolicy;
        }

        public IChunkProvider CreateProvider()
        {
            return new ChunkProvider(this);
        }

        private IChunk CreateChunk(ChunkProvider owner)
        {
            this.Evict();

            var undoStream = this.CreateStream();
            Stream redoStream;
            try
            {
                redoStream = this.CreateStream();
            }
            catch
            {
                undoStream.Dispose();
                throw;
            }

            var chunk = new Chunk(undoStream, redoStream);
            chunk.Disposed += this.OnChunkDisposed;
            lock (this.sync)
            {
                this.chunks.Add(new KeyValuePair<IChunk, ChunkProvider>(chunk, owner));
            }

            return chunk;
        }

        /// <summary>
        /// The file is removed by the system once its stream is closed.
        /// </summary>
        private Stream CreateStream()
        {
            var fileName = Path.Combine(this.path, "undo_" + Guid.NewGuid().ToString("N") + ".tmp");
            return new FileStream(fileName, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// Stops when the policy is satisfied, or when a request freed nothing.
        /// </summary>
        private void Evict()
        {
            while (true)
            {
                KeyValuePair<IChunk, ChunkProvider>[] current;
                lock (this.sync)
                {
                    current = this.chunks.ToArray();
                }

                if (current.Length == 0 || !this.evictionPolicy.MustEvictChunk(this.path, current.Select(pair => pair.Key)))
                {
                    return;
                }

                current[0].Value.RequestEviction(1);

                lock (this.sync)
                {
                    if (this.chunks.Count >= current.Length)
                    {
                        return;
                    }
                }
            }
        }

        private void OnChunkDisposed(object sender, EventArgs e)
        {
            var chunk = (IChunk)sender;
            chunk.Disposed -= this.OnChunkDisposed;
            lock (this.sync)
            {
                this.chunks.RemoveAll(pair => pair.Key == chunk);
            }
        }

        /// <summary>
        /// Disposing a provider frees every chunk it handed out.
        /// </summary>
        private void ReleaseChunks(ChunkProvider owner)
        {
            IChunk[] owned;
            lock (this.sync)
            {
                owned = this.chunks.Where(pair => pair.Value == owner).Select(pair => pair.Key).ToArray();
            }

            foreach (var chunk in owned)
            {
                chunk.Dispose();
            }
        }

        private class ChunkProvider : IChunkProvider
        {
            private readonly ChunkManager manager;

            private bool disposed;

            public ChunkProvider(ChunkManager manager)
            {
                this.manager = manager;
            }

            public AsyncLock Lock
            {
                get
                {
                    return this.manager.@lock;
                }
            }

            public event EventHandler<EvictionEventArgs> EvictionRequested;

            public IChunk GetChunk()
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException("chunkProvider");
                }

                return this.manager.CreateChunk(this);
            }

            public void RequestEviction(int count)
            {
                var handler = this.EvictionRequested;
                if (handler != null)
                {
                    handler(this, new EvictionEventArgs(count));
                }
            }

            public void Dispose()
            {
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;
                this.manager.ReleaseChunks(this);
            }
        }
    }
}
