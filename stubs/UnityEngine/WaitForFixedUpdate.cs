// Stand-in for the Unity engine's WaitForFixedUpdate (not served by any registry).
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
