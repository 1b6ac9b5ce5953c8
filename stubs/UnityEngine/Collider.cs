// Stand-in for the Unity engine's Collider (not served by any registry).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = Physics.defaultContactOffset;

        /// <summary>
        /// The world axis-aligned box that holds the collider.
        /// </summary>
        public abstract Bounds bounds { get; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            if (!RaycastShape(ray, maxDistance, out float distance, out Vector3 normal) || distance > maxDistance)
                return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
            return true;
        }

        protected abstract bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal);
    }
}
