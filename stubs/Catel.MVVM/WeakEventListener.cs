// Stand-in for Catel's weak event subscriptions (Catel.WeakEventListener): the source keeps only
// a weak reference to the target, so a subscription does not keep the target alive.
namespace Catel
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class WeakEventListener
    {
        /// <summary>
        /// Subscribes the handler's method on the target to the source's PropertyChanged event;
        /// once the target is collected, the next event removes the subscription.
        /// </summary>
        public static void SubscribeToWeakPropertyChangedEvent<TTarget>(TTarget target, object source,
            PropertyChangedEventHandler handler, string eventName = "PropertyChanged")
            where TTarget : class
        {
            var eventInfo = source.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance);
            var weakTarget = new WeakReference(target);
            var method = handler.Method;
            PropertyChangedEventHandler forwarder = null;
            forwarder = (sender, e) =>
            {
                var currentTarget = weakTarget.Target;
                if (currentTarget == null)
                {
                    eventInfo.RemoveEventHandler(source, forwarder);
                    return;
                }

                method.Invoke(currentTarget, new[] { sender, e });
            };
            eventInfo.AddEventHandler(source, forwarder);
        }
    }
}
