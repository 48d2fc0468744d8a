/*
 * Decides whether a chunk must be evicted, given a path and chunks.
 */
using System.Collections.Generic;

namespace ElveDex.Common.Services.Undo
{
    internal interface IChunkEvictionPolicy
    {
        bool MustEvictChunk(string path, IEnumerable<IChunk> chunks);
    }
}
