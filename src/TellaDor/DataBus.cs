/*
 * Keeps one boxed value per key and two tables of multicast delegates, one called on every write
 * and one called on change. WriteValue decides whether the value changed before overwriting it,
 * stores the new value, and then calls the on-write subscribers before the on-change subscribers.
 * Both groups are called synchronously inside the write with the same DataBusObject. Subscriptions
 * combine delegates per key, so a callback added twice runs twice per write. TryGetValue only
 * reads and calls no subscriber.
 */
using System;
using System.Collections.Generic;

namespace TellaDor
{
    /// <summary>
    /// Holds the last value written under each key. A write reaches every on-write subscriber of
    /// its key, and the on-change subscribers only when it differs from the value stored before.
    /// </summary>
    public class DataBus
    {
        private readonly Dictionary<DataBusKey, object> _values = new Dictionary<DataBusKey, object>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onChange = new Dictionary<DataBusKey, Action<DataBusObject>>();
        private readonly Dictionary<DataBusKey, Action<DataBusObject>> _onWrite = new Dictionary<DataBusKey, Action<DataBusObject>>();

        public void SubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            // When the key is absent, callbacks is left null, and null + callback yields the
            // callback alone.
            _onChange.TryGetValue(key, out Action<DataBusObject> callbacks);
            _onChange[key] = callbacks + callback;
        }

        public void UnsubscribeOnChangeValue(DataBusKey key, Action<DataBusObject> callback)
        {
            // Delegate subtraction removes the last matching entry. Removing the only one stores
            // null under the key, which WriteValue tolerates with ?.Invoke.
            if (_onChange.TryGetValue(key, out Action<DataBusObject> callbacks))
                _onChange[key] = callbacks - callback;
        }

        public void SubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            _onWrite.TryGetValue(key, out Action<DataBusObject> callbacks);
            _onWrite[key] = callbacks + callback;
        }

        public void UnsubscribeOnWriteValue(DataBusKey key, Action<DataBusObject> callback)
        {
            if (_onWrite.TryGetValue(key, out Action<DataBusObject> callbacks))
                _onWrite[key] = callbacks - callback;
        }

        public void WriteValue(DataBusKey key, object value)
        {
            // The first write of a key always counts as a change, even a write of null.
            // Equals(object, object) treats a boxed 3 and 3f as different, and compares by
            // reference for types that do not override Equals. Writing true twice calls on-change
            // only for the first write.
            bool changed = !_values.TryGetValue(key, out object stored) || !Equals(stored, value);
            // The value is stored before any callback runs, so a subscriber that calls TryGetValue
            // sees the new value.
            _values[key] = value;
            var dataBusObject = new DataBusObject(key, value);

            if (_onWrite.TryGetValue(key, out Action<DataBusObject> onWrite))
                onWrite?.Invoke(dataBusObject);
            if (changed && _onChange.TryGetValue(key, out Action<DataBusObject> onChange))
                onChange?.Invoke(dataBusObject);
        }

        public bool TryGetValue(DataBusKey key, out object value)
        {
            return _values.TryGetValue(key, out value);
        }
    }
}
