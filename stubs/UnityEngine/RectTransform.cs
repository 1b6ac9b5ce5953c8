// Stand-in for the Unity engine's RectTransform (not served by any registry): the Transform of a UI
// object. Adding a component that requires it replaces the GameObject's Transform, keeping its
// values and its place in the hierarchy.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
    }
}
