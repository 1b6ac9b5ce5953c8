// Stand-in for the Unity engine's GUIStyle (not served by any registry).
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }
}
