/*
 * Hands out chunks, exposes a shared async lock, and raises eviction requests.
 */
using System;
using Nito.AsyncEx;

namespace ElveDex.Common.Services.Undo
{
    internal interface IChunkProvider : IDisposable
    {
        IChunk GetChunk();

        AsyncLock Lock { get; }

        event EventHandler<EvictionEventArgs> EvictionRequested;
    }
}
