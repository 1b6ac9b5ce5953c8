// Stand-in for the Unity engine's Space (not served by any registry).
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }
}
