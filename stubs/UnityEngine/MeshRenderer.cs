// Stand-in for the Unity engine's MeshRenderer (not served by any registry).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
