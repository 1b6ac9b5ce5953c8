namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// An infraction committed by the driver.
    /// </summary>
    public class InfractionEventData
    {
        public InfractionEventData(InfractionId id)
        {
            Id = id;
        }

        public InfractionId Id { get; }
    }
}
