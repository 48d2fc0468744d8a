// Stand-in for Catel's messaging (Catel.Messaging): a mediator that delivers messages to the
// handlers registered for their type and tag, typed messages carrying data, and the attribute
// that marks handler methods.
namespace Catel.Messaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Catel.IoC;

    /// <summary>
    /// The mediator below holds each recipient and handler by strong reference, so a registered
    /// recipient stays reachable until it is unregistered. Catel's own mediator keeps weak
    /// references, so its collected recipients drop out on their own.
    /// </summary>
    public interface IMessageMediator
    {
        bool Register<TMessage>(object recipient, Action<TMessage> handler, object tag = null);

        bool Unregister<TMessage>(object recipient, Action<TMessage> handler, object tag = null);

        bool UnregisterRecipient(object recipient, object tag = null);

        bool UnregisterRecipientAndIgnoreTags(object recipient);

        bool SendMessage<TMessage>(TMessage message, object tag = null);
    }

    /// <summary>
    /// Handlers receive every message whose type is assignable to their message type and whose tag
    /// equals theirs; delivery happens on the sender's thread, in registration order.
    /// </summary>
    public class MessageMediator : IMessageMediator
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public static IMessageMediator Default
        {
            get { return ServiceLocator.Default.ResolveType<IMessageMediator>(); }
        }

        public bool Register<TMessage>(object recipient, Action<TMessage> handler, object tag = null)
        {
            lock (subscriptions)
            {
                if (subscriptions.Any(x => x.Matches(recipient, handler, tag)))
                {
                    return false;
                }

                subscriptions.Add(new Subscription(typeof(TMessage), recipient, handler, tag, m => handler((TMessage)m)));
                return true;
            }
        }

        public bool Unregister<TMessage>(object recipient, Action<TMessage> handler, object tag = null)
        {
            lock (subscriptions)
            {
                return subscriptions.RemoveAll(x => x.MessageType == typeof(TMessage) && x.Matches(recipient, handler, tag)) > 0;
            }
        }

        /// <summary>
        /// Removes every handler of the recipient, whatever its tag.
        /// </summary>
        public bool UnregisterRecipientAndIgnoreTags(object recipient)
        {
            lock (subscriptions)
            {
                return subscriptions.RemoveAll(x => ReferenceEquals(x.Recipient, recipient)) > 0;
            }
        }

        public bool UnregisterRecipient(object recipient, object tag = null)
        {
            lock (subscriptions)
            {
                // A null tag here removes the recipient's handlers under every tag, as
                // UnregisterRecipientAndIgnoreTags does. In Catel, a null tag removes only the
                // handlers that were registered without a tag.
                return subscriptions.RemoveAll(x => ReferenceEquals(x.Recipient, recipient) && (tag == null || Equals(x.Tag, tag))) > 0;
            }
        }

        public bool SendMessage<TMessage>(TMessage message, object tag = null)
        {
            List<Subscription> receivers;
            lock (subscriptions)
            {
                receivers = subscriptions
                    .Where(x => Equals(x.Tag, tag) && x.MessageType.IsAssignableFrom(message == null ? typeof(TMessage) : message.GetType()))
                    .ToList();
            }

            foreach (var receiver in receivers)
            {
                receiver.Deliver(message);
            }

            return receivers.Count > 0;
        }

        private class Subscription
        {
            public Subscription(Type messageType, object recipient, Delegate handler, object tag, Action<object> deliver)
            {
                MessageType = messageType;
                Recipient = recipient;
                Handler = handler;
                Tag = tag;
                Deliver = deliver;
            }

            public Type MessageType { get; private set; }
            public object Recipient { get; private set; }
            public Delegate Handler { get; private set; }
            public object Tag { get; private set; }
            public Action<object> Deliver { get; private set; }

            public bool Matches(object recipient, Delegate handler, object tag)
            {
                return ReferenceEquals(Recipient, recipient) && Equals(Handler, handler) && Equals(Tag, tag);
            }
        }
    }

    /// <summary>
    /// A message of type TMessage carrying TData; SendWith builds one and sends it through the
    /// default mediator.
    /// </summary>
    public abstract class MessageBase<TMessage, TData>
        where TMessage : MessageBase<TMessage, TData>, new()
    {
        protected MessageBase()
        {
        }

        protected MessageBase(TData data)
        {
            Data = data;
        }

        public TData Data { get; set; }

        public static void SendWith(TData data, object tag = null)
        {
            var message = new TMessage { Data = data };
            MessageMediator.Default.SendMessage(message, tag);
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MessageRecipientAttribute : Attribute
    {
        public object Tag { get; set; }
    }

    public static class MessageMediatorHelper
    {
        /// <summary>
        /// Registers every method of the instance marked with MessageRecipientAttribute, taking
        /// the message type from its single parameter.
        /// </summary>
        public static void SubscribeRecipient(object instance, IMessageMediator messageMediator = null)
        {
            messageMediator = messageMediator ?? MessageMediator.Default;
            var methods = instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var method in methods)
            {
                var attribute = method.GetCustomAttribute<MessageRecipientAttribute>();
                var parameters = method.GetParameters();
                if (attribute == null || parameters.Length != 1)
                {
                    continue;
                }

                var messageType = parameters[0].ParameterType;
                var handler = Delegate.CreateDelegate(typeof(Action<>).MakeGenericType(messageType), instance, method);
                typeof(IMessageMediator).GetMethod("Register").MakeGenericMethod(messageType)
                    .Invoke(messageMediator, new[] { instance, handler, attribute.Tag });
            }
        }
    }
}
