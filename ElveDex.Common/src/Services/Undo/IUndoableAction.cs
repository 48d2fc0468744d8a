/*
 * Identified by Id and Name, an action executes against a context, returns an object, and undoes
 * asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    public interface IUndoableAction
    {
        Guid Id { get; }

        Task<object> ExecuteAsync(object context);

        Task UndoAsync(object context);

        string Name { get; }
    }
}
