// Stand-in for the Unity engine's Renderer (not served by any registry); nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }
}
