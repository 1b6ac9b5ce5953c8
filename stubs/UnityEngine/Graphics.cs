// Stand-in for the Unity engine's Graphics (not served by any registry): there is no renderer, so
// drawing does nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer)
        {
        }
    }
}
