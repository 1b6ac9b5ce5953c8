// Stand-in for the Unity engine's TerrainData (not served by any registry): a square heightmap of
// normalised heights indexed [z, x], its resolution, size and scale, and the bounds of the heights,
// which SetHeightsDelayLOD leaves as they were until Terrain.ApplyDelayedHeightmapModification.
using System;

namespace UnityEngine
{
    public class TerrainData : Object
    {
        int _resolution = 33;
        float[,] _heights = new float[33, 33];
        Vector3 _size = new Vector3(1000, 600, 1000);
        Bounds _bounds;

        public TerrainData()
        {
            RecalculateBounds();
        }

        /// <summary>
        /// Samples per side; setting it clears the heights.
        /// </summary>
        public int heightmapResolution
        {
            get { return _resolution; }
            set
            {
                // Any value from 1 up is kept exactly here, and the heights are reset to a zeroed
                // square of that size; Unity instead restricts the resolution to a power of two
                // plus one between 33 and 4097.
                _resolution = Mathf.Max(value, 1);
                _heights = new float[_resolution, _resolution];
                RecalculateBounds();
            }
        }

        public int heightmapWidth => _resolution;

        public int heightmapHeight => _resolution;

        public Vector3 size
        {
            get { return _size; }
            set
            {
                _size = value;
                RecalculateBounds();
            }
        }

        public Vector3 heightmapScale => new Vector3(_size.x / Mathf.Max(_resolution - 1, 1), _size.y, _size.z / Mathf.Max(_resolution - 1, 1));

        /// <summary>
        /// Local bounds of the heights, as last recalculated.
        /// </summary>
        public Bounds bounds => _bounds;

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            if (xBase < 0 || yBase < 0 || xBase + width > _resolution || yBase + height > _resolution)
                throw new ArgumentException("Trying to access out-of-bounds terrain height information.");
            var result = new float[height, width];
            for (int z = 0; z < height; z++)
                for (int x = 0; x < width; x++)
                    result[z, x] = _heights[yBase + z, xBase + x];
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            SetHeightsDelayLOD(xBase, yBase, heights);
            RecalculateBounds();
        }

        public void SetHeightsDelayLOD(int xBase, int yBase, float[,] heights)
        {
            if (xBase < 0 || yBase < 0 || xBase + heights.GetLength(1) > _resolution || yBase + heights.GetLength(0) > _resolution)
                throw new ArgumentException("X or Y base out of bounds. Setting up to " + (xBase + heights.GetLength(1)) + "x" + (yBase + heights.GetLength(0)) + " while map size is " + _resolution + "x" + _resolution);
            for (int z = 0; z < heights.GetLength(0); z++)
                for (int x = 0; x < heights.GetLength(1); x++)
                    _heights[yBase + z, xBase + x] = Mathf.Clamp01(heights[z, x]);
        }

        /// <summary>
        /// The height of a sample in world units.
        /// </summary>
        public float GetHeight(int x, int y)
        {
            return _heights[Mathf.Clamp(y, 0, _resolution - 1), Mathf.Clamp(x, 0, _resolution - 1)] * _size.y;
        }

        /// <summary>
        /// The height in world units, bilinear between samples, at normalised coordinates 0..1.
        /// </summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (_resolution - 1);
            float fz = Mathf.Clamp01(y) * (_resolution - 1);
            int x0 = Mathf.Min(Mathf.FloorToInt(fx), _resolution - 1), z0 = Mathf.Min(Mathf.FloorToInt(fz), _resolution - 1);
            int x1 = Mathf.Min(x0 + 1, _resolution - 1), z1 = Mathf.Min(z0 + 1, _resolution - 1);
            float tx = fx - x0, tz = fz - z0;
            float h0 = Mathf.LerpUnclamped(_heights[z0, x0], _heights[z0, x1], tx);
            float h1 = Mathf.LerpUnclamped(_heights[z1, x0], _heights[z1, x1], tx);
            return Mathf.LerpUnclamped(h0, h1, tz) * _size.y;
        }

        internal float MinHeight()
        {
            float min = float.MaxValue;
            foreach (float h in _heights)
                min = Mathf.Min(min, h);
            return min * _size.y;
        }

        internal float MaxHeight()
        {
            float max = float.MinValue;
            foreach (float h in _heights)
                max = Mathf.Max(max, h);
            return max * _size.y;
        }

        internal void RecalculateBounds()
        {
            var b = new Bounds();
            b.SetMinMax(new Vector3(0, MinHeight(), 0), new Vector3(_size.x, MaxHeight(), _size.z));
            _bounds = b;
        }

        protected internal override Object CloneObject()
        {
            var copy = (TerrainData)MemberwiseClone();
            copy._heights = (float[,])_heights.Clone();
            return copy;
        }
    }
}
