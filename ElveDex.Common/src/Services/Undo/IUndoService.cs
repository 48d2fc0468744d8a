/*
 * Creates undo managers, which are disposable through IUndoManager.
 */
namespace ElveDex.Common.Services.Undo
{
  public interface IUndoService
  {
    IUndoManager CreateUndoManager();
  }
}
