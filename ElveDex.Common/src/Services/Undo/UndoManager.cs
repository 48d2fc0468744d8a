/*
 * Keeps a linear undo/redo history of asynchronous actions. Each action is paired with a context
 * proxy built on its own chunk from the injected provider, which stores the context passed in and
 * the result returned. Execute runs an action, disposes all pending redo entries and pushes the
 * action onto the undo deque. Undo pops the newest entry, passes its stored result to UndoAsync
 * and moves it to redo; Redo re-runs it with its stored context and moves it back. Every operation
 * checks dispatcher-thread access and runs under the provider's async lock.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Threading;
using DequeNet;
using Ionic.Zlib;
using Nito.AsyncEx;

#pragma warning disable 67

namespace ElveDex.Common.Services.Undo
{
	class UndoManager : DispatcherObject, IUndoManager
	{
		readonly IChunkProvider chunkProvider;
		/// <summary>
		/// The right end holds the newest entry and the left end the oldest, which reset and
		/// eviction remove first.
		/// </summary>
		readonly Deque<Tuple<IUndoableAction, UndoRedoContextProxy>> undoActions = new Deque<Tuple<IUndoableAction, UndoRedoContextProxy>>();
		readonly Deque<Tuple<IUndoableAction, UndoRedoContextProxy>> redoActions = new Deque<Tuple<IUndoableAction, UndoRedoContextProxy>>();
		/// <summary>
		/// Taken from the chunk provider rather than created here, so this manager shares the
		/// provider's lock instance.
		/// </summary>
		readonly AsyncLock @lock;
		readonly IContextSerializer serializer = new CompressingSerializer(new BinaryFormatterSerializer(), CompressionLevel.Default);
		bool disposed;

		public UndoManager(IChunkProvider chunkProvider)
		{
			if (chunkProvider == null)
				throw new ArgumentNullException("chunkProvider");

			this.chunkProvider = chunkProvider;
			this.@lock = chunkProvider.Lock;
			chunkProvider.EvictionRequested += OnEvictionRequested;
		}

		public event EventHandler Disposed;
		public bool CanUndo { get { return !this.undoActions.IsEmpty; } }
		public bool CanRedo { get { return !this.redoActions.IsEmpty; } }

		public void Dispose()
		{
			this.VerifyAccess();
			if (!this.disposed)
			{
				// Set before the provider is disposed and Disposed is raised, so a second call
				// does nothing.
				this.disposed = true;
				this.chunkProvider.Dispose();

				var handler = this.Disposed;
				if (handler != null)
					handler(this, EventArgs.Empty);
			}
		}

		public async Task UndoAsync()
		{
			this.VerifyAccess();
			// Raised before the lock is awaited, even when there is nothing to undo.
			this.OnBeforeUndo();
			using (await this.@lock.LockAsync())
			{
				if (this.undoActions.IsEmpty)
					return;

				var pair = this.undoActions.PopRight();
				var undo = pair.Item1;
				var proxy = pair.Item2;
				// The undo context is the result that ExecuteAsync or RedoAsync stored; it is
				// cleared once used, and redo writes a fresh one.
				var ctx = await proxy.GetUndoContextAsync();
				await undo.UndoAsync(ctx);
				await proxy.SetUndoContextAsync(null);

				// The proxy moves with the action, so the redo context stored at execute time is
				// reused by RedoAsync.
				this.redoActions.PushRight(Tuple.Create(undo, proxy));
				this.OnActionPerformed(undo.Id, UndoManagerActionType.Undo);
			}
		}

		public async Task RedoAsync()
		{
			this.VerifyAccess();
			this.OnBeforeRedo();
			using (await this.@lock.LockAsync())
			{
				if (this.redoActions.IsEmpty)
					return;

				var pair = this.redoActions.PopRight();
				var redo = pair.Item1;
				var proxy = pair.Item2;
				var ctx = await proxy.GetRedoContextAsync();
				var result = await redo.ExecuteAsync(ctx);
				await proxy.SetUndoContextAsync(result);

				this.undoActions.PushRight(Tuple.Create(redo, proxy));
				this.OnActionPerformed(redo.Id, UndoManagerActionType.Redo);
			}
		}

		public async Task ExecuteAsync(IUndoableAction action, object context)
		{
			this.VerifyAccess();
			using (await this.@lock.LockAsync())
			{
				var result = await action.ExecuteAsync(context);
				// A new action makes the redo history unreachable, so each redo entry has its
				// context cleared and its proxy disposed.
				while (!this.redoActions.IsEmpty)
				{
					var pair = this.redoActions.PopLeft();
					var proxy = pair.Item2;
					await proxy.SetRedoContextAsync(null);
					proxy.Dispose();
				}

				var chunk = this.chunkProvider.GetChunk();
				var actionProxy = new UndoRedoContextProxy(chunk, this.serializer);
				// Both contexts are written concurrently; undo will later receive the result, and
				// redo the original context.
				await TaskEx.WhenAll(actionProxy.SetRedoContextAsync(context), actionProxy.SetUndoContextAsync(result));

				this.undoActions.PushRight(Tuple.Create(action, actionProxy));
				this.OnActionPerformed(action.Id, UndoManagerActionType.Execute);
			}
		}

		public async Task ResetAsync()
		{
			this.VerifyAccess();
			using (await this.@lock.LockAsync())
			{
				while (!this.undoActions.IsEmpty)
				{
					var pair = this.undoActions.PopLeft();
					var proxy = pair.Item2;
					proxy.Dispose();
				}

				while (!this.redoActions.IsEmpty)
				{
					var pair = this.redoActions.PopLeft();
					var proxy = pair.Item2;
					proxy.Dispose();
				}

				// Reset concerns no single action, so Guid.Empty stands in as its id.
				this.OnActionPerformed(Guid.Empty, UndoManagerActionType.Reset);
			}
		}

		void OnEvictionRequested(object sender, EvictionEventArgs e)
		{
			// Undo entries go first: with Count 5, 3 undo entries and 4 redo entries, all 3 undo
			// entries and the 2 oldest redo entries are removed.
			var count = e.Count;
			while (count > 0 && !this.undoActions.IsEmpty)
			{
				count--;
				var pair = this.undoActions.PopLeft();
				var proxy = pair.Item2;
				proxy.Dispose();
			}
			while (count > 0 && !this.redoActions.IsEmpty)
			{
				count--;
				var pair = this.redoActions.PopLeft();
				var proxy = pair.Item2;
				proxy.Dispose();
			}
		}

		public event EventHandler BeforeUndo;
		void OnBeforeUndo()
		{
			var handler = this.BeforeUndo;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event EventHandler BeforeRedo;
		void OnBeforeRedo()
		{
			var handler = this.BeforeRedo;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event UndoManagerEventHandler ActionPerformed;
		void OnActionPerformed(Guid id, UndoManagerActionType actionType)
		{
			var handler = this.ActionPerformed;
			if (handler != null)
			{
				// Guid.Empty is reported when the undo deque is empty.
				var topActionId = this.undoActions.Count > 0 ? this.undoActions.PeekRight().Item1.Id : Guid.Empty;
				handler(this, new UndoManagerEventArgs(id, actionType, topActionId));
			}
		}
	}
}
