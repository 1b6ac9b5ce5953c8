// Stand-in for the Unity engine's TerrainCollider (not served by any registry): the heightfield of
// its terrain data at the transform's position; bounds follow the current heights.
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                if (terrainData == null)
                    return new Bounds(p, Vector3.zero);
                var b = new Bounds();
                b.SetMinMax(p + new Vector3(0, terrainData.MinHeight(), 0), p + new Vector3(terrainData.size.x, terrainData.MaxHeight(), terrainData.size.z));
                return b;
            }
        }

        /// <summary>
        /// Marches along the part of the ray inside the bounds in steps of a quarter sample and
        /// refines the first crossing from above the surface to below it.
        /// </summary>
        protected override bool RaycastShape(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0;
            // Every hit reports this straight-up normal, unlike Unity's TerrainCollider, which
            // gives the surface normal at the hit point.
            normal = Vector3.up;
            if (terrainData == null)
                return false;
            Bounds b = bounds;
            b.Expand(0.01f);
            float tStart = 0, tEnd = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < b.min[i] || o > b.max[i])
                        return false;
                    continue;
                }
                float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                tStart = Mathf.Max(tStart, Mathf.Min(t1, t2));
                tEnd = Mathf.Min(tEnd, Mathf.Max(t1, t2));
            }
            if (tStart > tEnd)
                return false;

            Vector3 scale = terrainData.heightmapScale;
            // A crossing shorter than one step along the ray can be missed, whereas Unity's
            // heightfield raycast tests the surface itself.
            float step = Mathf.Max(Mathf.Min(scale.x, scale.z) * 0.25f, 0.001f);
            float previous = tStart;
            bool wasAbove = Above(ray.GetPoint(tStart));
            for (float t = tStart; t < tEnd; )
            {
                t = Mathf.Min(t + step, tEnd);
                bool above = Above(ray.GetPoint(t));
                if (wasAbove && !above)
                {
                    float lo = previous, hi = t;
                    for (int i = 0; i < 24; i++)
                    {
                        float mid = (lo + hi) / 2;
                        if (Above(ray.GetPoint(mid)))
                            lo = mid;
                        else
                            hi = mid;
                    }
                    distance = hi;
                    return true;
                }
                wasAbove = above;
                previous = t;
            }
            return false;
        }

        bool Above(Vector3 point)
        {
            Vector3 local = point - transform.position;
            Vector3 size = terrainData.size;
            bool inside = local.x >= 0 && local.z >= 0 && local.x <= size.x && local.z <= size.z;
            return !inside || local.y > terrainData.GetInterpolatedHeight(local.x / size.x, local.z / size.z);
        }
    }
}
