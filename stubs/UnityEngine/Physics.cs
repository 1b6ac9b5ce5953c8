// Stand-in for the Unity engine's Physics queries (not served by any registry): raycasts against
// the enabled colliders of the active objects of the scene. There is no dynamics.
namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int IgnoreRaycastLayer = 1 << 2;

        public static float defaultContactOffset = 0.01f;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest hit of the ray within maxDistance on colliders whose layer is in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!hit || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    hit = true;
                }
            }
            return hit;
        }
    }
}
