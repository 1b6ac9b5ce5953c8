/*
 * Keeps one multicast delegate, and NotifyInfraction invokes it with each reported infraction, so
 * every subscriber sees every infraction in subscription order.
 */
using System;

namespace TellaDor.Services.Infraction
{
    public class InfractionService : IInfractionService
    {
        private Action<InfractionEventData> _onAnyInfraction;

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            // Subscribing the same callback twice makes it run twice for each infraction.
            _onAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            // Removing a callback that was never added changes nothing; removing the last one
            // leaves null, which the ?.Invoke below skips.
            _onAnyInfraction -= callback;
        }

        public void NotifyInfraction(InfractionEventData infraction)
        {
            _onAnyInfraction?.Invoke(infraction);
        }
    }
}
