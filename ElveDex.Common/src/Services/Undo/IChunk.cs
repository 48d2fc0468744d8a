/*
 * Declares a disposable chunk that holds paired undo and redo streams, is reference counted
 * through AddRef and Release, and raises Disposed.
 */
using System;
using System.IO;

namespace ElveDex.Common.Services.Undo
{
    public interface IChunk : IDisposable
    {
        Stream UndoStream { get; }

        Stream RedoStream { get; }

        bool IsEmpty { get; }

        long TotalLength { get; }

        bool IsAvailable { get; }

        void AddRef();

        void Release();

        event EventHandler Disposed;
    }
}
