// Stand-in for the Unity engine's YieldInstruction (not served by any registry).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
