// Stand-in for the Unity engine's WaitForEndOfFrame (not served by any registry).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
