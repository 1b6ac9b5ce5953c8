// Stand-in for the Unity engine's QualitySettings (not served by any registry): the shadow settings
// the renderer would use; nothing is rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static float shadowDistance { get; set; }
        public static int shadowCascades { get; set; }
        public static float shadowCascade2Split { get; set; }
        public static Vector3 shadowCascade4Split { get; set; }
    }
}
