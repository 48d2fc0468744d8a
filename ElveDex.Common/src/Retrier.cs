/*
 * Fluent helper that runs an action and calls an optional recovery action after each failure. It
 * tries again until a retry budget is used up, then throws RetriesExceededException wrapping the
 * last error.
 */
using System;

namespace ElveDex.Common
{
    public class Retrier<TContext>
    {
        public TContext Context { get; set; }

        private int retryCount = 1;

        private Action<Retrier<TContext>, Exception> recoverAction;
        private Action<Retrier<TContext>> executeAction;

        public Retrier(TContext context = default(TContext))
        {
            Context = context;
        }

        public Retrier<TContext> Retry(int times)
        {
            retryCount = times;
            return this;
        }

        public Retrier<TContext> Recover(Action<Retrier<TContext>, Exception> recoverAction)
        {
            this.recoverAction = recoverAction;
            return this;
        }

        public Retrier<TContext> Execute(Action<Retrier<TContext>> executeAction)
        {
            this.executeAction = executeAction;
            return this;
        }

        public Retrier<TContext> Run()
        {
            while (true)
            {
                // The count is spent before each attempt. With the default of 1, the first failure
                // leaves 0 and retries, and the second leaves -1 and throws, so Retry(n) allows n
                // + 1 attempts. The count is not reset, so a later Run continues from whatever is
                // left.
                retryCount--;

                try
                {
                    executeAction(this);
                    break;
                }
                catch (Exception e)
                {
                    if (retryCount < 0)
                    {
                        throw new RetriesExceededException("Retries exceeded.", e);
                    }

                    recoverAction?.Invoke(this, e);
                }
            }

            return this;
        }
    }
}
