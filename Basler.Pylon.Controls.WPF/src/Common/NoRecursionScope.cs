/*
 * Guards code against running again while it is already running, such as a handler that would
 * trigger itself. One flag marks the scope: Enter sets it, and the disposable it returns clears
 * it.
 */
using System;

namespace Basler.Pylon.Controls.WPF.Common
{
	internal class NoRecursionScope
	{
		public bool IsInsideScope
		{
			get
			{
				return this.isInsideScope;
			}
		}

		internal IDisposable Enter()
		{
			// Enter throws on reentry, while ExecuteInScope checks the flag first and silently
			// skips its action instead.
			if (this.isInsideScope)
			{
				throw new InvalidOperationException("The code is already inside the scope.");
			}

			this.isInsideScope = true;
			return new Disposable(() => { this.isInsideScope = false; });
		}

		internal void ExecuteInScope(Action action)
		{
			if (IsInsideScope)
			{
				return;
			}
			
			using (Enter())
			{
				action();
			}
		}

		internal void ExecuteInScope<T>(Action<T> action, T arg)
		{
			if (IsInsideScope)
			{
				return;
			}
			
			using (Enter())
			{
				action(arg);
			}
		}

		private bool isInsideScope;

		private class Disposable : IDisposable
		{
			public Disposable(Action disposeAction)
			{
				this.disposeAction = disposeAction;
			}

			public void Dispose()
			{
				disposeAction();
			}

			private readonly Action disposeAction;
		}
	}
}
