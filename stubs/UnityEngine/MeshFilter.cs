// Stand-in for the Unity engine's MeshFilter (not served by any registry).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
