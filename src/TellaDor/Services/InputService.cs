/*
 * Keeps the held action ids in a set and, for each action id, one multicast delegate for presses
 * and one for releases. SetButton, which the device calls, updates the set before it invokes the
 * delegate, so a callback that calls GetButton already sees the new state. A repeated report of
 * the same state raises nothing, so a button held down through many reports gives one press event.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Fed by the cabin's input device through SetButton; a press or release reaches the
    /// subscribers of its action once the new state can be read.
    /// </summary>
    public class InputService : IInputService
    {
        /// <summary>
        /// Membership is the whole button state: an id that was never reported counts as released.
        /// </summary>
        private readonly HashSet<int> _pressed = new HashSet<int>();
        private readonly Dictionary<int, Action<InputEventData>> _onPressed = new Dictionary<int, Action<InputEventData>>();
        private readonly Dictionary<int, Action<InputEventData>> _onReleased = new Dictionary<int, Action<InputEventData>>();

        public bool GetButton(int actionId)
        {
            return _pressed.Contains(actionId);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            _onPressed.TryGetValue(actionId, out Action<InputEventData> callbacks);
            // TryGetValue leaves callbacks null for a new id, and null plus a delegate is that
            // delegate, so the first subscription needs no special case.
            _onPressed[actionId] = callbacks + callback;
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            // Unsubscribing from an id with no entry does nothing; removing the last callback
            // leaves a null entry rather than removing the key.
            if (_onPressed.TryGetValue(actionId, out Action<InputEventData> callbacks))
                _onPressed[actionId] = callbacks - callback;
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            _onReleased.TryGetValue(actionId, out Action<InputEventData> callbacks);
            _onReleased[actionId] = callbacks + callback;
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            if (_onReleased.TryGetValue(actionId, out Action<InputEventData> callbacks))
                _onReleased[actionId] = callbacks - callback;
        }

        /// <summary>
        /// The device reports a button; only a change of state is an event.
        /// </summary>
        public void SetButton(int actionId, bool pressed)
        {
            // Add and Remove report whether the set changed: pressing a button already held, or
            // releasing one not held, gives false and stops here.
            bool changed = pressed ? _pressed.Add(actionId) : _pressed.Remove(actionId);
            if (!changed)
                return;
            Dictionary<int, Action<InputEventData>> subscribers = pressed ? _onPressed : _onReleased;
            // A null entry left by unsubscribing is skipped by the ?.Invoke, and each change gets
            // a new event object.
            if (subscribers.TryGetValue(actionId, out Action<InputEventData> callbacks))
                callbacks?.Invoke(new InputEventData(actionId));
        }
    }
}
