using System;

namespace TellaDor.Services
{
    /// <summary>
    /// The state of the cabin's buttons by action id, and subscriptions to their presses and
    /// releases.
    /// </summary>
    public interface IInputService
    {
        bool GetButton(int actionId);

        void SubscribeButtonPressed(Action<InputEventData> callback, int actionId);

        void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId);

        void SubscribeButtonReleased(Action<InputEventData> callback, int actionId);

        void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId);
    }
}
