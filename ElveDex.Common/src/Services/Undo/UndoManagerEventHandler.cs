/*
 * Delegate for undo manager events such as ActionPerformed, carrying UndoManagerEventArgs.
 */
namespace ElveDex.Common.Services.Undo
{
    public delegate void UndoManagerEventHandler(object sender, UndoManagerEventArgs e);
}
