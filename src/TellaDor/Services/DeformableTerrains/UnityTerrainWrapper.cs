/*
 * Supplies a TerrainWrapper over an existing Unity Terrain by editing a clone of its TerrainData,
 * so the asset itself is left alone. Initialize clones the data twice: one working copy goes to
 * both the Terrain and the TerrainCollider, and one is kept as a backup. It caches heights in the
 * [z, x] layout Unity returns, and SetHeight and GetHeight swap their x, z arguments to match.
 * UpdateCollider pushes the cache with LOD updates delayed, and UpdateLODandVegetation applies
 * them. Reset rebuilds from the backup, and OnDestroy restores the collider's first data and
 * destroys both clones.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(UnityEngine.TerrainCollider))]
    [RequireComponent(typeof(UnityEngine.Terrain))]
    public class UnityTerrainWrapper : MonoBehaviour, TerrainWrapper
    {
        /// <summary>
        /// Serialized so the choice is kept with the scene; the property setter applies it live
        /// once the Terrain is known.
        /// </summary>
        [SerializeField, HideInInspector]
        private bool _showNativeTerrain = true;
        public bool ShowNativeTerrain
        {
            get => _showNativeTerrain;
            set
            {
                if (_showNativeTerrain == value)
                    return;

                _showNativeTerrain = value;
                if (_terrain != null)
                    _terrain.drawHeightmap = value;
            }
        }

        private float[,] _heights;
        private Terrain _terrain;
        private TerrainCollider _terrainCollider;
        /// <summary>
        /// The collider's data from before Awake swapped in the clone, put back on destroy.
        /// </summary>
        private TerrainData _colliderTerrainData;
        private TerrainData _terrainData;
        /// <summary>
        /// Unedited clone of the original data that Reset rebuilds from.
        /// </summary>
        private TerrainData _terrainDataBackup;

        private Bounds _maximumBounds;
        private int _numSamplesX;
        private int _numSamplesZ;
        private float _sampleSizeX;
        private float _sampleSizeZ;
        private float _maxSizeY;

        private void Awake()
        {
            _terrain = GetComponent<Terrain>();
            _terrainCollider = GetComponent<TerrainCollider>();
            _colliderTerrainData = GetComponent<TerrainCollider>().terrainData;

            Initialize();
        }

        private void Initialize()
        {
            // setup terrain data
            _terrainData = Instantiate(_terrain.terrainData);
            _terrainDataBackup = Instantiate(_terrain.terrainData);

            _terrain.terrainData = _terrainData;
            _terrainCollider.terrainData = _terrainData;

            // heightmapScale gives the spacing between samples in X and Z and the full terrain
            // height in Y, so a stored 1 equals _maxSizeY.
            _numSamplesX = _terrainData.heightmapWidth;
            _numSamplesZ = _terrainData.heightmapHeight;

            _sampleSizeX = _terrainData.heightmapScale.x;
            _sampleSizeZ = _terrainData.heightmapScale.z;
            _maxSizeY = _terrainData.heightmapScale.y;

            // GetHeights returns an array indexed [z, x], which the accessors below follow by
            // swapping their arguments.
            _heights = _terrain.terrainData.GetHeights(0, 0, _numSamplesX, _numSamplesZ);

            // update terrain
            _terrain.drawHeightmap = _showNativeTerrain;

            // update bounds
            Vector3 center = _terrainCollider.bounds.center;
            // The maximum bounds keep the collider's XZ extent but span Y from the object's
            // position up to the full terrain height.
            Vector3 size = _terrainCollider.bounds.size;
            size.y = _maxSizeY;
            center.y = transform.position.y + _maxSizeY / 2;
            _maximumBounds = new Bounds(center, size);
        }

        private void OnDestroy()
        {
            _terrain.terrainData = null;
            _terrainCollider.terrainData = _colliderTerrainData;

            DestroyImmediate(_terrainData, true);
            DestroyImmediate(_terrainDataBackup, true);
        }

        public Bounds GetBounds()
        {
            // Unlike the maximum bounds, this follows the collider's current heights.
            return _terrainCollider.bounds;
        }

        public Bounds GetMaximumBounds()
        {
            return _maximumBounds;
        }

        public float[,] GetHeightsCopy()
        {
            // Transposes the cache into [x, z], the layout callers index with.
            float[,] transposedHeights = new float[_heights.GetLength(1), _heights.GetLength(0)];

            for (int x = 0; x < transposedHeights.GetLength(0); x++)
            {
                for (int z = 0; z < transposedHeights.GetLength(1); z++)
                {
                    transposedHeights[x, z] = _heights[z, x];
                }
            }

            return transposedHeights;
        }

        public float GetMaxHeight()
        {
            return _maxSizeY;
        }

        public float GetSampleSizeX()
        {
            return _sampleSizeX;
        }

        public float GetSampleSizeZ()
        {
            return _sampleSizeZ;
        }

        public int GetWidthResolution()
        {
            return _numSamplesX;
        }

        public int GetHeightResolution()
        {
            return _numSamplesZ;
        }

        public void UpdateCollider(float offset)
        {
            // Heights go to the shared working clone with LOD recomputation delayed;
            // UpdateLODandVegetation finishes it afterwards.
            _terrainCollider.terrainData.SetHeightsDelayLOD(0, 0, _heights);

            // Offsets of 0.001 or less fall back to the physics default.
            if (offset > 0.001f)
                _terrainCollider.contactOffset = offset;
            else
                _terrainCollider.contactOffset = Physics.defaultContactOffset;
        }

        public void UpdateLODandVegetation()
        {
            _terrain.ApplyDelayedHeightmapModification();
        }

        public Collider GetCollider()
        {
            return _terrainCollider;
        }

        public float GetHeight(int x, int z)
        {
            return _heights[z, x];
        }

        public void SetHeight(int x, int z, float height)
        {
            _heights[z, x] = height;
        }

        /// <summary>
        /// Throws away all edits by rebuilding from the backup of the original data.
        /// </summary>
        public void Reset()
        {
            // The working clone is destroyed and the backup is handed to the terrain, so
            // Initialize can clone it into a new working copy and a new backup; the old backup is
            // destroyed only after that.
            DestroyImmediate(_terrainData);
            TerrainData backup = _terrainDataBackup;
            _terrain.terrainData = backup;

            Initialize();
            DestroyImmediate(backup);
        }
    }
}
