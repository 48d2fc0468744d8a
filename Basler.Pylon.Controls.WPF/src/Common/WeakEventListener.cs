/*
 * Bridges WPF weak-event delivery to an ordinary EventHandler: a WeakEventManager calls
 * ReceiveWeakEvent, which forwards to the delegate built up through EventRaised. Subscribing and
 * unsubscribing are lock-free compare-and-swap loops on that one delegate field.
 */
namespace Basler.Pylon.Controls.WPF.Common
{
    using System;
    using System.Threading;
    using System.Windows;

    internal class WeakEventListener<TManagerType, TEventArgs> : IWeakEventListener
        where TManagerType : WeakEventManager where TEventArgs : EventArgs
    {
        private EventHandler<TEventArgs> handler;

        internal WeakEventListener()
        {
        }

        internal WeakEventListener(EventHandler<TEventArgs> handler)
            : this()
        {
            this.EventRaised += handler;
        }

        public event EventHandler<TEventArgs> EventRaised
        {
            add
            {
                EventHandler<TEventArgs> current = this.handler;
                EventHandler<TEventArgs> assumed;
                // Retries until no other thread replaced the delegate between the read and the
                // swap; since Combine returns a new delegate, a lost race simply rebuilds from the
                // newer value.
                do
                {
                    assumed = current;
                    EventHandler<TEventArgs> target = (EventHandler<TEventArgs>)Delegate.Combine(assumed, value);
                    current = Interlocked.CompareExchange(ref this.handler, target, assumed);
                }
                while (current != assumed);
            }

            remove
            {
                EventHandler<TEventArgs> current = this.handler;
                EventHandler<TEventArgs> assumed;
                do
                {
                    assumed = current;
                    EventHandler<TEventArgs> target = (EventHandler<TEventArgs>)Delegate.Remove(assumed, value);
                    current = Interlocked.CompareExchange(ref this.handler, target, assumed);
                }
                while (current != assumed);
            }
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning false for any other manager type signals that this listener did not handle
            // the event.
            if (managerType == typeof(TManagerType))
            {
                // CompareExchange with null and null is an atomic read; invoking the local copy
                // keeps concurrent unsubscribes from affecting this call.
                var raiseHandler = Interlocked.CompareExchange(ref this.handler, null, null);

                if (raiseHandler != null)
                {
                    raiseHandler(sender, (TEventArgs)e);
                }

                return true;
            }

            return false;
        }
    }
}
