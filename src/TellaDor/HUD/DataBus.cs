/*
 * Stores the latest value per key and calls that key's subscribers synchronously inside Write, in
 * subscription order, with the key and the new value. Write compares values with Equals, so
 * writing true twice notifies only the first time. Unsubscribing removes the last matching
 * registration of that handler.
 */
namespace TellaDor.HUD
{
    using System;
    using System.Collections.Generic;

    // The HUD's data bus: the vehicle and the cabin write values, the panels read them or subscribe to changes.
    public class DataBus
    {
        private readonly Dictionary<DataBusKey, object> _values = new Dictionary<DataBusKey, object>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _subscribers = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public void Write(DataBusKey key, object value)
        {
            if (_values.TryGetValue(key, out var current) && Equals(current, value))
            {
                return;
            }

            _values[key] = value;
            if (_subscribers.TryGetValue(key, out var subscribers))
            {
                subscribers?.Invoke(new DataBusObject(key, value));
            }
        }

        public T Read<T>(DataBusKey key)
        {
            // A key never written reads as default(T); a stored value of another type throws on
            // the cast, as reading int from a boxed 0.75f would.
            return _values.TryGetValue(key, out var value) ? (T)value : default;
        }

        public void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> onChange)
        {
            _subscribers.TryGetValue(key, out var subscribers);
            _subscribers[key] = subscribers + onChange;
        }

        public void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> onChange)
        {
            if (_subscribers.TryGetValue(key, out var subscribers))
            {
                _subscribers[key] = subscribers - onChange;
            }
        }
    }
}
