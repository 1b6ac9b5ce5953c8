// Stand-in for the Unity engine's Renderer (not served by any registry); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material material { get; set; }
    }
}
