// Stand-in for the Unity engine's Plane (not served by any registry): points p with
// Dot(normal, p) + distance == 0.
namespace UnityEngine
{
    public struct Plane
    {
        Vector3 _normal;
        float _distance;

        /// <summary>
        /// The plane through three points, facing where they turn clockwise seen from it.
        /// </summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            _normal = Vector3.Cross(b - a, c - a).normalized;
            _distance = -Vector3.Dot(_normal, a);
        }

        public Vector3 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        /// <summary>
        /// Moves the plane in space by the translation.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            _distance -= Vector3.Dot(_normal, translation);
        }

        /// <summary>
        /// True when the ray meets the plane in front of its origin; enter is the distance along
        /// it (negative when behind, 0 when parallel).
        /// </summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, _normal);
            float toPlane = -Vector3.Dot(ray.origin, _normal) - _distance;
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = toPlane / along;
            return enter > 0f;
        }
    }
}
