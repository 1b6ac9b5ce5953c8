// Stand-in for the Unity engine's immediate-mode GUI (not served by any registry); it draws nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
