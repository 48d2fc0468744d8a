/*
 * Broadcasts values to COM observers. Subscribe adds an observer and returns a handle whose
 * disposal removes it. OnNext copies the list under the lock and calls each observer outside it.
 * Mute returns a handle that suppresses OnNext until it is disposed, and nested mutes stack
 * through a counter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElveDex.Common.Com.Interfaces;

namespace ElveDex.Common.Com.Server
{
    /// <summary>
    /// Hands each value to every COM observer subscribed; while a Mute is held, values are dropped.
    /// </summary>
    public class ComVariantSubject : IVariantObservable
    {
        private readonly List<IVariantObserver> observers = new List<IVariantObserver>();
        private int muteCount;

        public IDisposable Subscribe(IVariantObserver observer)
        {
            lock (observers)
            {
                observers.Add(observer);
            }
            return new Disposable(() =>
            {
                lock (observers)
                {
                    observers.Remove(observer);
                }
            });
        }

        public void OnNext(object value)
        {
            if (muteCount > 0)
            {
                return;
            }

            IVariantObserver[] current;
            lock (observers)
            {
                // The copy lets an observer subscribe or unsubscribe from inside OnNext without
                // changing the list being walked.
                current = observers.ToArray();
            }
            foreach (var observer in current)
            {
                observer.OnNext(value);
            }
        }

        public IDisposable Mute()
        {
            Interlocked.Increment(ref muteCount);
            return new Disposable(() => Interlocked.Decrement(ref muteCount));
        }

        private class Disposable : IDisposable
        {
            private Action action;

            public Disposable(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                // Exchange makes the action run at most once, so disposing a mute handle twice
                // decrements the count only once.
                Interlocked.Exchange(ref action, null)?.Invoke();
            }
        }
    }
}
