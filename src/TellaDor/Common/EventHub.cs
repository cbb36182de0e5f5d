/*
 * Keeps one combined delegate per message type, so a publish reaches only handlers registered for
 * exactly that static type, in subscription order.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Common
{
    // Publishes a message to the handlers subscribed to its type.
    public class EventHub
    {
        private readonly Dictionary<Type, Delegate> _handlers = new Dictionary<Type, Delegate>();

        public void Subscribe<T>(Action<T> handler)
        {
            _handlers.TryGetValue(typeof(T), out var handlers);
            // Delegate.Combine with a null first argument returns the handler alone, so the first
            // subscription to a type needs no special case.
            _handlers[typeof(T)] = Delegate.Combine(handlers, handler);
        }

        public void Publish<T>(T message)
        {
            if (_handlers.TryGetValue(typeof(T), out var handlers))
            {
                ((Action<T>)handlers)?.Invoke(message);
            }
        }
    }
}
