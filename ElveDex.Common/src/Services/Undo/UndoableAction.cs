/*
 * Wraps a pair of delegates as one undoable action. Both delegates are required. Each call hands
 * its context object to the matching delegate and returns that delegate's task unchanged.
 */
using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
    /// <summary>
    /// An undoable action built from two delegates; each instance gets a new Id.
    /// </summary>
    internal class UndoableAction : IUndoableAction
    {
        private readonly Func<object, Task<object>> execute;

        private readonly Func<object, Task> undo;

        /// <summary>
        /// Only the two delegates are checked; name is stored as given, even when it is null.
        /// </summary>
        public UndoableAction(string name, Func<object, Task<object>> execute, Func<object, Task> undo)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            if (undo == null)
            {
                throw new ArgumentNullException("undo");
            }

            this.Id = Guid.NewGuid();
            this.Name = name;
            this.execute = execute;
            this.undo = undo;
        }

        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public Task<object> ExecuteAsync(object context)
        {
            // Awaiting the task and handling its errors are left to the caller.
            return this.execute(context);
        }

        public Task UndoAsync(object context)
        {
            return this.undo(context);
        }
    }
}
