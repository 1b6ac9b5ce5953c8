/*
 * Draws a DeformableTerrain as a grid mesh every frame and, when enabled, adds a temporary blurred
 * bump where solver particles touch it. Setup waits for the terrain's initialization event, then
 * copies its sample layout, builds the mesh and caches the heights. Terrain modification events
 * refresh those cached heights, and particle contacts rebuild the visual offsets from scratch.
 * Both paths only raise a dirty flag, and Update rebuilds the vertices at most once per frame
 * before drawing.
 */
using static TellaDor.Services.DeformableTerrains.Manager;
using Obi;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(DeformableTerrain))]
    [RequireComponent(typeof(TerrainWrapper))]
    public partial class TerrainRenderer : MonoBehaviour
    {
        public Material meshMaterial;

        /// <summary>
        /// When off, contacts are ignored and UpdateMesh adds no visual offset.
        /// </summary>
        public bool enableVisualMerge = true;
        public float visualMergeScale = 1;
        /// <summary>
        /// Contacts at or beyond this distance add nothing; closer ones scale linearly up to full
        /// strength at zero.
        /// </summary>
        public float visualMergeDistance = 0.5f;

        private Mesh _mesh;

        private int _numSamplesX;
        private int _numSamplesZ;
        private float _sampleSizeX;
        private float _sampleSizeZ;
        private float _particleDiameter;
        private TerrainWrapper _terrainWrapper;
        private DeformableTerrain _terrain;
        /// <summary>
        /// Cached terrain heights indexed [x, z], refreshed only for samples named in modification
        /// events.
        /// </summary>
        private float[,] _heights;
        /// <summary>
        /// Per-sample offsets added on top of _heights, rebuilt on every contact notification.
        /// </summary>
        private float[,] _visualHeights;
        private float[,] _visualMergeKernel;

        private Action<int, int, float> mergeAction;

        private float _volumeHeightFactor;
        private int _kernelSize;
        private bool _isDirty;

        private void Awake()
        {
            _terrain = GetComponent<DeformableTerrain>();
            _terrainWrapper = GetComponent<TerrainWrapper>();

            _visualMergeKernel = MathUtils.CreateGaussianKernel(5);
            _kernelSize = _visualMergeKernel.GetLength(0);

            // Everything that reads the terrain's sample layout waits for this event, so Update
            // draws nothing until it fires.
            _terrain.InitializedEvent += Initialize;
        }

        private void Initialize()
        {
            _numSamplesX = _terrain.NumSamplesX;
            _numSamplesZ = _terrain.NumSamplesZ;
            _sampleSizeX = _terrain.SampleSizeX;
            _sampleSizeZ = _terrain.SampleSizeZ;
            _particleDiameter = _terrain.ParticleDiameter;

            _terrainSize = _terrain.Bounds.size;

            // Converts a volume into the height it adds when spread over one cell: cells 0.5 by
            // 0.5 give a factor of 4.
            _volumeHeightFactor = 1f / (_sampleSizeX * _sampleSizeZ);

            CreateMesh();

            _heights = new float[_numSamplesX, _numSamplesZ];

            for (int x = 0; x < _numSamplesX; x++)
                for (int z = 0; z < _numSamplesZ; z++)
                    _heights[x, z] = _terrain.GetHeight(x, z, false);

            _visualHeights = new float[_numSamplesX, _numSamplesZ];
            ClearVisualOffset();

            _terrain.OnTerrainModified += OnTerrainModified;
        }

        public void CreateMesh()
        {
            _vertices = new List<Vector3>();

            // create mesh
            _mesh = MeshUtils.CreateGrid(_vertices, _numSamplesX, _numSamplesZ);

            // copy vertices, of the rows CreateGrid kept
            for (int z = 0; z < _vertices.Count / _numSamplesX; z++)
            {
                for (int x = 0; x < _numSamplesX; x++)
                {
                    int gridIndex = _numSamplesX * z + x;
                    // Vertices take the terrain's own sample positions, so the mesh follows its
                    // layout and starting heights.
                    _vertices[gridIndex] = _terrain.GetPositionFromSample(x, z, true);
                }
            }

            UpdateMeshData();
        }

        private void UpdateMesh()
        {
            if (_mesh == null) return;

            for (int x = 0; x < _numSamplesX; x++)
            {
                for (int z = 0; z < _vertices.Count / _numSamplesX; z++)
                {
                    int gridIndex = z * _numSamplesX + x;
                    Vector3 vertex = _vertices[gridIndex];

                    // Height comes from the cached terrain value plus the visual offset, except
                    // where the sample is interpolating.
                    vertex.y = _heights[x, z];

                    if (enableVisualMerge)
                    {
                        if (!_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.Interpolating))
                            vertex.y += _visualHeights[x, z];
                    }

                    _vertices[gridIndex] = vertex;
                }
            }

            UpdateMeshData();
        }

        private void UpdateMeshData()
        {
            _mesh.SetVertices(_vertices);
            _mesh.RecalculateBounds();
            _mesh.RecalculateNormals();
            _mesh.RecalculateTangents();

            // The cached terrain size is re-read from the bounds with each mesh upload.
            _terrainSize = _terrain.Bounds.size;
        }

        #region Events
        private void OnTerrainModified(DeformableTerrain.ModifiedTerrainData data)
        {
            // skip non-terrain events!
            if (data.id != _terrain.Id)
                return;

            // Each modified sample arrives as a flat index and is split into x and z before its
            // height is re-read; the mesh waits for the next Update.
            foreach (int i in data.modifiedSamples)
            {
                _terrain.FromOneToTwoDimensionIndex(i, out int x, out int z);
                _heights[x, z] = _terrain.GetHeight(x, z, false);
                _isDirty = true;
            }
        }
        #endregion 

        private void ClearVisualOffset()
        {
            for (int x = 0; x < _numSamplesX; x++)
                for (int z = 0; z < _numSamplesZ; z++)
                    _visualHeights[x, z] = 0.0f;
        }

        #region Deform
        public void NotifyParticlesImpact(ObiSolver obiSolver, ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            if (!enableVisualMerge)
                return;

            // Offsets do not build up across calls: each notification clears them and rebuilds
            // from its own contacts.
            ClearVisualOffset();
            _isDirty = true;

            for (int i = start; i <= end; ++i)
            {
                int particleIndex = contactIndices[i];

                // Contact data is read at the particle index taken from contactIndices.
                float contactDistance = contactData[particleIndex].distance;
                if (contactDistance > visualMergeDistance)
                    continue;

                Vector3 position = obiSolver.positions[particleIndex];
                // Each particle counts as a cube of its diameter, so 0.1 gives 0.001, and this is
                // then scaled by the height factor.
                float volume = Mathf.Pow(_particleDiameter, 3);
                volume *= _volumeHeightFactor;

                VisuallyMerge(position, contactDistance, volume);
            }
        }

        public void VisuallyMerge(Vector3 position, float distance, float volume)
        {
            // Zero volume, distances at or beyond the merge distance and distances below -0.01 add
            // nothing; small negative distances are clamped to 0 and count at full strength.
            if (volume == 0 || distance >= visualMergeDistance || distance < -0.01f)
                return;

            if (distance < 0)
                distance = 0;

            // With visualMergeDistance 0.5, a contact at 0.25 gets half the volume.
            float factor = (visualMergeDistance - distance) / visualMergeDistance;

            int x = _terrain.GetNearestSampleX(position.x);
            int z = _terrain.GetNearestSampleZ(position.z);

            // Samples under a modifier get no visual offset.
            if (_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.UnderModifier))
                return;

            // The offsets are the particle's distance from its nearest sample in cell units, so
            // the blur centre can fall between samples: 1.2 from the origin with cells 0.5 wide
            // and nearest sample 2 gives 0.4.
            float xOffset = (position.x - transform.position.x - x * _sampleSizeX) / _sampleSizeX;
            float zOffset = (position.z - transform.position.z - z * _sampleSizeZ) / _sampleSizeZ;

            volume *= factor;
            MathUtils.ApplyBlurredValueToGrid(volume, _numSamplesX, _numSamplesZ,
                _visualMergeKernel,
                _kernelSize,
                AddVisualOffset, x, z, xOffset, zOffset);
        }


        private void AddVisualOffset(int x, int z, float value)
        {
            if (!_isDirty && value > 0)
                _isDirty = true;

            // visualMergeScale multiplies every value the blur hands back.
            _visualHeights[x, z] += value * visualMergeScale;
        }
        #endregion

        private void Update()
        {
            if (_mesh == null)
                return;

            // Rebuilding only when dirty keeps mesh uploads to at most one per frame.
            if (_isDirty)
            {
                UpdateMesh();
                _isDirty = false;
            }

            // Drawn every frame whether or not anything changed, with the object's transform and
            // layer.
            Graphics.DrawMesh(_mesh, transform.localToWorldMatrix, meshMaterial, gameObject.layer);
        }
        
        private void OnDestroy()
        {
            Destroy(_mesh);
            _terrain.OnTerrainModified -= OnTerrainModified;
        }
    }
}
