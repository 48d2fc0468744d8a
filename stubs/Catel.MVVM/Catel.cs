// Stand-in for Catel's core helpers (namespace Catel): async event handlers and safe event raising;
// and for Catel.Collections' enumerable extensions.
namespace Catel
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs e);

    public static class ObjectExtensions
    {
        public static bool IsNull(this object obj)
        {
            // Only a null reference counts as null here, while Catel's IsNull also treats
            // DBNull.Value as null.
            return obj == null;
        }
    }

    public static class EventHandlerExtensions
    {
        public static bool SafeInvoke(this EventHandler<EventArgs> handler, object sender)
        {
            return SafeInvoke(handler, sender, EventArgs.Empty);
        }

        public static bool SafeInvoke<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            if (handler == null)
            {
                return false;
            }

            handler(sender, e);
            return true;
        }

        public static bool SafeInvoke(this PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs e)
        {
            if (handler == null)
            {
                return false;
            }

            handler(sender, e);
            return true;
        }

        /// <summary>
        /// Runs the handlers one after another, each awaited before the next.
        /// </summary>
        public static async Task<bool> SafeInvokeAsync<TEventArgs>(this AsyncEventHandler<TEventArgs> handler, object sender, TEventArgs e)
        {
            if (handler == null)
            {
                return false;
            }

            foreach (var single in handler.GetInvocationList().Cast<AsyncEventHandler<TEventArgs>>())
            {
                await single(sender, e);
            }

            return true;
        }
    }
}

namespace Catel.Collections
{
    using System;
    using System.Collections.Generic;

    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (var item in collection)
            {
                action(item);
            }
        }
    }
}
