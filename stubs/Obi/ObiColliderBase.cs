// Stand-in for the Obi particle physics engine's collider base (not served by any registry): it
// gives the engine collider on its object an id in idToCollider while enabled, and measures the
// signed distance from a particle's surface to it, within the collider's contact offset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public abstract class ObiColliderBase : MonoBehaviour
    {
        public static Dictionary<int, Component> idToCollider = new Dictionary<int, Component>();

        static int _lastId;

        public ObiCollisionMaterial CollisionMaterial { get; set; }

        public ObiTerrainShapeTracker Tracker { get; private set; }

        internal int Id { get; private set; } = -1;

        Collider SourceCollider => GetComponent<Collider>();

        void OnEnable()
        {
            Collider source = SourceCollider;
            if (source == null)
                return;
            Id = ++_lastId;
            idToCollider[Id] = source;
            if (source is TerrainCollider terrain)
                Tracker = new ObiTerrainShapeTracker(terrain);
        }

        void OnDisable()
        {
            idToCollider.Remove(Id);
            Id = -1;
        }

        /// <summary>
        /// Shape data other than terrain heights is read from the scene at each step, so there
        /// is nothing else to refresh.
        /// </summary>
        public void UpdateIfNeeded(object sender, EventArgs e)
        {
        }

        internal bool Distance(Vector3 position, float radius, out float distance)
        {
            distance = float.MaxValue;
            Collider source = SourceCollider;
            if (Id < 0 || source == null || !source.enabled)
                return false;
            if (Tracker != null)
            {
                // The least vertical gap between the particle's lower surface and the heights
                // under its footprint, so a particle resting on a slope touches it.
                for (int i = -4; i <= 4; i++)
                {
                    for (int j = -4; j <= 4; j++)
                    {
                        Vector3 offset = new Vector3(i, 0, j) * (radius / 4);
                        float across = radius * radius - offset.sqrMagnitude;
                        if (across >= 0 && Tracker.HeightAt(position + offset, out float height))
                            distance = Mathf.Min(distance, position.y - Mathf.Sqrt(across) - height);
                    }
                }
                if (distance == float.MaxValue)
                    return false;
            }
            else if (source is BoxCollider box)
            {
                Transform t = box.transform;
                Vector3 q = Quaternion.Inverse(t.rotation) * (position - t.TransformPoint(box.center));
                Vector3 half = Vector3.Scale(box.size, t.lossyScale) * 0.5f;
                Vector3 d = new Vector3(Mathf.Abs(q.x) - Mathf.Abs(half.x), Mathf.Abs(q.y) - Mathf.Abs(half.y), Mathf.Abs(q.z) - Mathf.Abs(half.z));
                float outside = Vector3.Max(d, Vector3.zero).magnitude;
                float inside = Mathf.Min(Mathf.Max(d.x, Mathf.Max(d.y, d.z)), 0);
                distance = outside + inside - radius;
            }
            else
            {
                return false;
            }
            return distance <= source.contactOffset;
        }
    }
}
