// Stand-in for the Unity engine's Collision (not served by any registry): what OnCollisionEnter and
// OnCollisionExit receive.
namespace UnityEngine
{
    public class Collision
    {
    }
}
