/*
 * One value for each IUndoManager operation: execute, undo, redo and reset.
 */
namespace ElveDex.Common.Services.Undo
{
    public enum UndoManagerActionType
    {
        Execute,
        Undo,
        Redo,
        Reset
    }
}
