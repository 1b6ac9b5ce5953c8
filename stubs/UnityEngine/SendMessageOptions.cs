// Stand-in for the Unity engine's SendMessageOptions (not served by any registry).
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver
    }
}
