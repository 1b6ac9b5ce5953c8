using System;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Reports every infraction to the subscribers of any infraction.
    /// </summary>
    public interface IInfractionService
    {
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);

        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);

        void NotifyInfraction(InfractionEventData infraction);
    }
}
