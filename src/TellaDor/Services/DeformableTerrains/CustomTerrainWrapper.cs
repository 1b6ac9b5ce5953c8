/*
 * Supplies a TerrainWrapper over a grid of numSamplesX by numSamplesZ heights kept in its own
 * array, indexed [x, z] and stored as fractions of maxSizeY, and feeds that array to a cloned
 * TerrainData on the object's TerrainCollider. Awake must run before the other members: it
 * allocates and zeroes the array, applies positionOverrides, computes both bounds and puts the
 * clone behind a disabled Terrain. SetHeight edits reach physics only when UpdateCollider copies
 * the array across, and OnDestroy frees the clone.
 */
using UnityEngine;
using static TellaDor.Services.DeformableTerrains.Manager;
using System;

using System.Xml.Serialization;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(TerrainCollider))]
    public partial class CustomTerrainWrapper : MonoBehaviour, TerrainWrapper
    {
        /// <summary>
        /// Spacing between neighbouring samples along X in world units; the grid spans sampleSizeX
        /// * (numSamplesX - 1).
        /// </summary>
        public float sampleSizeX;
        public float sampleSizeZ;
        public int numSamplesX;
        public int numSamplesZ;
        /// <summary>
        /// Height that a stored value of 1 maps to; it sets the Y size of both the maximum bounds
        /// and the collider terrain.
        /// </summary>
        public float maxSizeY;

        private TerrainCollider _collider;
        /// <summary>
        /// Same XZ extent as _maximumBounds, but its Y range follows the collider's current bounds
        /// and is refreshed by UpdateCollider.
        /// </summary>
        private Bounds _localBounds;
        private Bounds _maximumBounds;
        /// <summary>
        /// Indexed [x, z], with values as fractions of maxSizeY.
        /// </summary>
        private float[,] _heights;

        private void Awake()
        {
            _collider = GetComponent<TerrainCollider>();
            _heights = new float[numSamplesX, numSamplesZ];
            // Reset loops over numSamplesX and numSamplesZ, so those fields must still match the
            // size just allocated.
            Reset();

            // Each override names a sample by its x and z, truncated to int, and gives a world
            // height in y, which is stored divided by the maximum height, so y equal to maxSizeY
            // stores 1; a position outside the grid throws IndexOutOfRangeException.
            foreach (Vector3 position in positionOverrides)
                _heights[(int)position.x, (int)position.z] = position.y / GetMaxHeight();

            // set maximum bounds
            Vector3 maxBoundsSize = new Vector3(sampleSizeX * (numSamplesX - 1), maxSizeY, sampleSizeZ * (numSamplesZ - 1));
            // The box starts at the object's position: 10 samples 0.5 apart give a width of 4.5
            // centred 2.25 in, and Y runs from 0 to maxSizeY.
            Vector3 maxBoundsCenter = new Vector3(maxBoundsSize.x / 2, maxSizeY/2, maxBoundsSize.z / 2);
            maxBoundsCenter += transform.position;
            _maximumBounds = new Bounds(maxBoundsCenter, maxBoundsSize);

            Vector3 size = maxBoundsSize;
            size.y = _collider.bounds.size.y;
            Vector3 center = maxBoundsCenter; 
            center.y = _collider.bounds.center.y;
            _localBounds = new Bounds(center, size); 
            
            // setup collider
            TerrainData terrainData = Instantiate(_collider.terrainData);
            // Resolution fits the larger sample count and is at least 33, so small grids only fill
            // the low corner of the heightmap.
            terrainData.heightmapResolution = Mathf.Max(Mathf.Max(numSamplesX, numSamplesZ), 33);
            // The size follows the heightmap resolution rather than the sample count, so each
            // heightmap cell is one sample wide and sample x sits at x * sampleSizeX.
            terrainData.size = new Vector3((terrainData.heightmapResolution - 1) * sampleSizeX,
                maxSizeY,
                (terrainData.heightmapResolution - 1) * sampleSizeZ);

            // The Terrain holds the same clone as the collider and is disabled so it is not drawn.
            Terrain t = GetComponent<Terrain>();
            if (t == null)
                t = gameObject.AddComponent<Terrain>();

            _collider.terrainData = terrainData;
            t.terrainData = _collider.terrainData;
            t.enabled = false;
        }

        private void OnDestroy()
        {
            // Destroys the clone made in Awake, leaving the collider with no terrain data.
            DestroyImmediate(_collider.terrainData);
            _collider.terrainData = null;
        }

        public Bounds GetBounds()
        {
            return _localBounds;
        }

        public Bounds GetMaximumBounds()
        {
            return _maximumBounds;

        }

        public Collider GetCollider()
        {
            return _collider;
        }

        public float GetMaxHeight()
        {
            return maxSizeY;
        }

        public float GetSampleSizeX()
        {
            return sampleSizeX;
        }

        public float GetSampleSizeZ()
        {
            return sampleSizeZ;
        }

        public int GetWidthResolution()
        {
            return numSamplesX;
        }

        public int GetHeightResolution()
        {
            return numSamplesZ;
        }

        public void UpdateLODandVegetation()
        {
            // do nothing
        }

        public void UpdateCollider(float offset)
        {
            // SetHeights expects an array indexed [row along Z, column along X], so the [x, z]
            // store is transposed first.
            float[,] heights = new float[_heights.GetLength(1), _heights.GetLength(0)];

            for (int x = 0; x < _heights.GetLength(0); x++)
            {
                for (int z = 0; z < _heights.GetLength(1); z++)
                {
                    heights[z, x] = _heights[x, z];
                }
            }

            _collider.terrainData.SetHeights(0, 0, heights);

            // Offsets of 0.001 or less, including zero and negatives, fall back to the physics
            // default.
            if (offset > 0.001f)
                _collider.contactOffset = offset;
            else
                _collider.contactOffset = Physics.defaultContactOffset;

            // The collider bounds change with the new heights, so the cached Y extent is refreshed
            // while X and Z stay as set in Awake.
            _localBounds.size = new Vector3(_localBounds.size.x, _collider.bounds.size.y, _localBounds.size.z);
            _localBounds.center = new Vector3(_localBounds.center.x, _collider.bounds.center.y, _localBounds.center.z);
        }

        public float GetHeight(int x, int z)
        {
            return _heights[x, z];
        }

        public void SetHeight(int x, int z, float height)
        {
            _heights[x, z] = height;
        }

        public float[,] GetHeightsCopy()
        {
            float[,] copy = new float[_heights.GetLength(0), _heights.GetLength(1)];
            // Array.Copy walks both same-shaped 2D arrays in row-major order, so the copy keeps
            // the [x, z] layout.
            Array.Copy(_heights, copy, _heights.Length);
            return copy;
        }

        public void Reset()
        {
            for (int x = 0; x < numSamplesX; x++)
                for (int z = 0; z < numSamplesZ; z++)
                    _heights[x, z] = 0;
        }
    }
}
