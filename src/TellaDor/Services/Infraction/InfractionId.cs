/*
 * The kinds of infraction an InfractionEventData can carry; Collision is the only one.
 */
namespace TellaDor.Services.Infraction
{
    public enum InfractionId
    {
        Collision
    }
}
