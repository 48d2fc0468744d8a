/*
 * Runs undoable actions against a context through ExecuteAsync and steps back and forward with
 * UndoAsync and RedoAsync. CanUndo and CanRedo report availability, and events are raised before
 * undo, before redo and after actions.
 */
using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    public interface IUndoManager : IDisposable
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        Task UndoAsync();

        Task RedoAsync();

        Task ResetAsync();

        Task ExecuteAsync(IUndoableAction action, object context);

        event EventHandler Disposed;

        event EventHandler BeforeUndo;

        event EventHandler BeforeRedo;

        event UndoManagerEventHandler ActionPerformed;
    }
}
