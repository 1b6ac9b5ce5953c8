// Stand-in for the Obi particle physics engine's collider (not served by any registry).
namespace Obi
{
    public class ObiCollider : ObiColliderBase
    {
    }
}
