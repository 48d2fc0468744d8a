using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services.Undo
{
	public static class UndoManagerExtensions
	{
		/// <summary>Executes specified <paramref name="execute"/> and <paramref name="undo"/> actions
		/// and adds this action to the <paramref name="undoManager"/> queue.</summary>
		public static Task ExecuteAsync(this IUndoManager undoManager, string name, Func<object, Task<object>> execute, Func<object, Task> undo, object context = null)
		{
			// Wraps the delegates in an UndoableAction; the context passed here is what execute
			// receives, and its result is what undo later receives.
			return undoManager.ExecuteAsync(new UndoableAction(name, execute, undo), context);
		}

		/// <summary>Executes specified <paramref name="execute"/> and <paramref name="undo"/> actions
		/// and adds this action to the <paramref name="undoManager"/> queue.</summary>
		public static Task ExecuteAsync(this IUndoManager undoManager, string name, Func<object, object> execute, Action<object> undo, object context = null)
		{
#pragma warning disable 1998
			// The async lambdas only adapt the synchronous delegates to the task-returning form,
			// so warning 1998 about awaiting nothing is silenced.
			return undoManager.ExecuteAsync(new UndoableAction(name, async ctx => execute(ctx), async ctx => undo(ctx)), context);
#pragma warning restore 1998
		}
	}
}
