// Stand-in for the Obi particle physics engine's emitter shape (not served by any registry): the
// distribution of points an emitter takes in turn.
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public abstract class ObiEmitterShape : MonoBehaviour
    {
        public struct DistributionPoint
        {
            public Vector3 position;
            public Vector3 velocity;
            public Color color;

            public DistributionPoint(Vector3 position, Vector3 velocity, Color color)
            {
                this.position = position;
                this.velocity = velocity;
                this.color = color;
            }
        }

        /// <summary>
        /// The points in order; emission starts again from the first after Clear.
        /// </summary>
        public class Distribution
        {
            readonly List<DistributionPoint> _points = new List<DistributionPoint>();
            int _next;

            public int Count => _points.Count;

            public void Add(DistributionPoint point)
            {
                _points.Add(point);
            }

            public void Clear()
            {
                _points.Clear();
                _next = 0;
            }

            internal DistributionPoint Next()
            {
                if (_next >= _points.Count)
                    _next = 0;
                return _points[_next++];
            }
        }

        public Color color = Color.white;
        public Distribution distribution = new Distribution();

        public ObiEmitter Emitter { get; set; }
    }
}
