/*
 * Keeps a heightfield terrain in step with an Obi particle solver: heights can change straight
 * away, move smoothly toward target heights, be cut into particle columns, or be taken back when
 * particles merge. Awake fetches the sibling components, and Initialize must run before anything
 * else, because it reads the grid size, sample spacing, maximum height and bounds, copies the
 * heights as targets, and builds the per-sample flag grid, the work lists and the generator,
 * merger and eroder helpers. Every immediate write goes through SetHeight_Internal, which clamps
 * to 0..1, marks the sample Modified and marks the terrain dirty. When a sample's Modified,
 * Interpolating or UnderModifier flag is cleared, SetSampleStatus queues it for an erosion check.
 * An end-of-frame coroutine erodes the queued samples once per erosionWaitTime and raises
 * OnTerrainModified with that frame's modified indices. FrameStartupActions then clears the
 * under-modifier marks and, if the terrain is dirty, rebuilds the collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obi;

using Debug = UnityEngine.Debug;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// The RequireComponent attributes guarantee the ObiCollider, TerrainWrapper and
    /// TerrainRenderer that Awake fetches; TerrainCollider is not required, so the Collider
    /// property returns whatever GetComponent found, possibly null.
    /// </summary>
    [RequireComponent(typeof(ObiCollider))]
    [RequireComponent(typeof(TerrainWrapper))]
    [RequireComponent(typeof(TerrainRenderer))]
    public class DeformableTerrain : MonoBehaviour
    {
        // TWEAKS:
        [Header("EFFICIENCY AND STABILITY TWEAKS")]

        [Tooltip("Speed at which the interpolation of terrain changes (eg, when mergin particles), given in units")]
        public float interpolationSpeed = 0.2f;

        [Tooltip("Max distance at which the terrain is activated underneath, not allowing changes like particle merging. The smallest, the more efficient. Use debugUtils to debug this")]
        public float maxActiveDistance = 2;

        /// <summary>
        /// Half-width in samples of the square marked UnderModifier around each flagged sample; the
        /// value 2 marks up to a 5x5 block of 25 samples, fewer where the block is clipped at the
        /// grid edge.
        /// </summary>
        [Tooltip("The number of samples to grow the area underneath a terrain modifier, bigger is slower but dissallows merging particles and other modifications around it")]
        [Range(0,5)]
        public int activeAreaOffsetSamples = 2;

        [Header("PARTICLE MERGING")]
        [Tooltip("Disable merge to let particles flow over the terrain even if they touch it. Disable for testing purposes")]
        public bool enableMerge = true;

        /// <summary>
        /// Handed to the ParticleMerger constructor once in Initialize, so changing this field
        /// later does not reach the merger.
        /// </summary>
        [Tooltip("The threshold to the maximum cinetic energy of a particle to merge into the terrain. Set to negative value to disable merge")]
        public float mergeThreshold = 0.01f;

        [Tooltip("True if we want to interpolate to the target position instead of changing the position instantly (which can generate jumps on the particles!)")]
        public bool interpolateMerge = true;

        /// <summary>
        /// When false the end-of-frame coroutine skips erosion entirely: queued samples stay queued
        /// and the erosion timer does not advance.
        /// </summary>
        [Header("EROSION")]
        [Tooltip("Disable merge to let particles flow over the terrain even if they touch it. Disable for testing purposes")]
        public bool enableErosion = true;

        /// <summary>
        /// Measured with Time.deltaTime in the end-of-frame coroutine; the queue is eroded on the
        /// first frame where the accumulated time is strictly greater than this value.
        /// </summary>
        [Tooltip("Number of seconds to wait until the terrain performs erosion on all samples marked for erosion.")]
        public float erosionWaitTime = 2;

        /// <summary>
        /// Together with compressionRatio, passed to the Eroder constructor once in Initialize;
        /// later edits are not forwarded.
        /// </summary>
        [Tooltip("Degrees of inclination from which erosion is performed (higher will make terrain look more compact)")]
        [Range(0,90)]
        public int slopeThreshold = 45;
        
        [Tooltip("The percentage of soil that is moved each step. A very high number Near 1 will make the system unstable. Use lower values")]
        [Range(0,0.8f)]
        public float compressionRatio = 0.1f; 

        /// <summary>
        /// In normalized height units (0..1); a sample whose gap to its target is at or below this
        /// is snapped to the target instead of being stepped.
        /// </summary>
        float _interpolationThreshold = 0.0001f; // lower threshold than positions are not processed, for efficiency.

        // Global
        [Tooltip("The obi particle emitter must be attached to a solver. There can be a several solvers in the scene but one must manage everything that wants to interact.")]
        public ObiSolver _obiSolver;

        /// <summary>
        /// Used only by SetHeight_Internal, which casts a ray upward from a rising UnderModifier
        /// sample and limits the growth to the first hit on these layers.
        /// </summary>
        [Tooltip("Objects on this layers will stop ground growing completely when it arrives next to them")]
        public LayerMask growStoppingLayers;

        /// <summary>
        /// Reload value for the countdown in FixedUpdate; with 0 the LOD and vegetation update runs
        /// on every fixed step.
        /// </summary>
        [Tooltip("LOD and vegetation calculation updates are delayed until this time has passed. It will make things faster. See if it affects.")]
        public float LODUpdateDelay;

        // Non editor variables
        Manager _manager;
        /// <summary>
        /// Supplied by Initialize and copied into each ModifiedTerrainData, so listeners can tell
        /// which terrain raised OnTerrainModified.
        /// </summary>
        int _id;        // unique identificator as terrain part of the system, used by registry

        // Terrain Wrapper data
        ObiCollider _obiCollider;
        TerrainCollider _collider;
        bool _isInitialized = false;
        /// <summary>
        /// Set by every SetHeight_Internal call, even one that leaves the height unchanged, and
        /// cleared only in FrameStartupActions after the collider is rebuilt.
        /// </summary>
        bool _isDirty = false;  // Need to Rebuild other modified data after changing terrain data
         
        // Components
        protected internal ObiEmitter _obiEmitter;
        protected internal TerrainRenderer _terrainRenderer;
        protected internal ParticleMerger _particleMerger;
        /// <summary>
        /// The four helper objects below are created in Initialize and stay null before it runs.
        /// </summary>
        protected internal ParticleGenerator _particleGenerator;
        protected internal Eroder _eroder;

        // Terrain
        TerrainWrapper _internalTerrain;
        /// <summary>
        /// World-space spacing between neighbouring samples along X and Z, read from the wrapper in
        /// Initialize.
        /// </summary>
        float _sampleSizeX;
        float _sampleSizeZ;
        int _numSamplesX;
        int _numSamplesZ;
        /// <summary>
        /// World-space bounds taken once in Initialize; position lookups clamp to them, and they
        /// are not refreshed if the terrain moves afterwards.
        /// </summary>
        float _minX;
        float _minZ;
        float _maxX;
        float _maxZ;
        /// <summary>
        /// Set to the smaller sample spacing, so spacings of 0.5 and 0.25 give a diameter of 0.25
        /// and a radius of 0.125.
        /// </summary>
        float _particleDiameter;
        float _particleRadius;

        /// <summary>
        /// Normalized target heights indexed [x, z]. This is a separate copy, so writing it does
        /// not move the terrain until InterpolateToTargetHeight steps the real heights toward it.
        /// </summary>
        float[,] _targetHeights;
        /// <summary>
        /// One bit set of SampleStatus flags per sample. The lists below mirror some of the flags
        /// so that work touches only the samples concerned.
        /// </summary>
        SampleStatus[,] _sampleData;
        /// <summary>
        /// A sample is added only when its NeedsErosionCheck bit goes from clear to set, so it
        /// appears once until ClearNeedErosionSamples empties the list.
        /// </summary>
        List<Sample> _needErosionSamples;
        /// <summary>
        /// Two buffers for interpolation: each fixed step reads one list, puts the samples that are
        /// still moving into the other, then swaps the two.
        /// </summary>
        List<Sample> _interpolatingSamples;
        List<Sample> _interpolatingSamplesBackup;
        List<Sample> _underModifiedSamples; // UnderModified samples whose effect already ended and need to be processed before next frame
        /// <summary>
        /// Flat indices (z * NumSamplesX + x) appended on every effective height write, so they can
        /// repeat; they are de-duplicated and sorted at end of frame.
        /// </summary>
        List<int> _modifiedSamples;
        /// <summary>
        /// After the end-of-frame swap this holds the list just passed to OnTerrainModified. The
        /// same list object becomes _modifiedSamples at the next swap and is cleared then, so
        /// listeners must copy it if they need it longer.
        /// </summary>
        List<int> _modifiedSamplesBackup; 

        // Terrain measures
        float _maxSizeY;

        // Used for delaying some tasks
        public event InitializeEvent InitializedEvent;
        /// <summary>
        /// Raised once, at the end of Initialize, after IsInitialized already returns true.
        /// </summary>
        public delegate void InitializeEvent();

        // CONSTANTS
        [Flags]
        public enum SampleStatus
        {
            /// <summary>
            /// Bit flags, so one sample can carry several statuses at once; GetSampleStatus tests
            /// them with a mask.
            /// </summary>
            None = 0,
            Modified = 1 << 0,
            NeedsErosionCheck = 1 << 1,
            Interpolating = 1 << 2,
            UnderModifier = 1 << 3
        }

        /// <summary>
        /// Grid coordinates of one sample, used as list entries for the work queues.
        /// </summary>
        public struct Sample
        {
            public int x;
            public int z;

            public Sample(int x, int z)
            {
                this.x = x;
                this.z = z;
            }
        }


        // EVENTS

        public event TerrainModifiedHandler OnTerrainModified;
        /// <summary>
        /// Receives the terrain id and the de-duplicated flat indices of the samples changed during
        /// the frame.
        /// </summary>
        public delegate void TerrainModifiedHandler(ModifiedTerrainData data);

        public event ParticleMergedEventHandler OnParticleMerged;
        public delegate void ParticleMergedEventHandler(int id, ObiEmitter emitter); // Shares id of the particle, not terrain

        // Delays to delay midframe operations
        float _LODUpdateDelayCounter = 0;
        /// <summary>
        /// Seconds accumulated since the last erosion pass, advanced only while erosion is enabled.
        /// </summary>
        float _erosionTimeCounter = 0;

        #region Properties
        public int NumSamplesX
        {
            get {return _numSamplesX;}
        }

        public int NumSamplesZ
        {
            get {return _numSamplesZ;}
        }
        
        public float SampleSizeX
        {
            get {return _sampleSizeX;}
        }

        public float SampleSizeZ
        {
            get {return _sampleSizeZ;}
        }
        
        /// <summary>
        /// Samples sit on grid vertices, so the span is one sample fewer than the count: 129
        /// samples 0.5 apart give a width of 64 units. Depth below works the same way.
        /// </summary>
        public float Width
        {
            get {return  (_numSamplesX-1) * _sampleSizeX;}
        }	

        public float Depth
        {
            get {return  (_numSamplesZ-1) * _sampleSizeZ;}
        }	

        public float MaxSizeY
        {
            get {return _maxSizeY;}
        }

        public float ParticleDiameter
        {
            get {return _particleDiameter;}
        }

        public float ParticleRadius
        {
            get {return _particleRadius;}
        }

        public Bounds MaximumBounds
        {
            get {return _internalTerrain.GetMaximumBounds();}
        }

        public Bounds Bounds
        {
            get {return _internalTerrain.GetBounds();}
        }

        public TerrainCollider Collider
        {
            get {return _collider;}
        }

        public bool IsInitialized
        {
            get {return _isInitialized;}
        }

        public int Id
        {
            get {return _id;}
        }

        public Manager Manager
        {
            get {return _manager;}
        }
        #endregion

        #region Initializers
        /// <summary>
        /// Caches the sibling components so they are available when the Manager later calls
        /// Initialize.
        /// </summary>
        void Awake()
        {
            _obiCollider = GetComponent<ObiCollider>();
            _collider = GetComponent<TerrainCollider>();
            _internalTerrain = GetComponent<TerrainWrapper>();
            _terrainRenderer = GetComponent<TerrainRenderer>();
        }

        /// <summary>
        /// Called by the Manager with the shared solver and an emitter; the emitter's speed is set
        /// to zero here. Everything else in the class depends on state created in this method.
        /// </summary>
        protected internal void Initialize(Manager manager, ObiSolver solver, ObiEmitter emitter, int id)
        {
            _manager = manager;
            _obiSolver = solver;
            _obiEmitter = emitter;
            _obiEmitter.speed = 0;
            _id = id;

            // Set local fields
            _numSamplesX = _internalTerrain.GetWidthResolution();
            _numSamplesZ = _internalTerrain.GetHeightResolution();
            _sampleSizeX = _internalTerrain.GetSampleSizeX();
            _sampleSizeZ = _internalTerrain.GetSampleSizeZ();
            _maxSizeY = _internalTerrain.GetMaxHeight();

            // The particle size follows the finest grid spacing, so one particle covers no more
            // than one sample along either axis.
            _particleDiameter = Mathf.Min(_sampleSizeX, _sampleSizeZ);
            _particleRadius = _particleDiameter / 2f;
            Bounds bounds = _internalTerrain.GetBounds();
            _minX = bounds.min.x;
            _minZ = bounds.min.z;
            _maxX = bounds.max.x;
            _maxZ = bounds.max.z;

            // Needs _terrainRenderer, which Awake has already fetched, to choose the collider
            // padding.
            UpdateCollider();

            // Targets start equal to the current heights, so nothing interpolates until a target
            // is changed.
            _targetHeights = _internalTerrain.GetHeightsCopy();
            
            _sampleData = new SampleStatus[_numSamplesX, _numSamplesZ];
            for(int x=0; x<_numSamplesX; x++ ){
                for(int z=0; z<_numSamplesZ; z++ ){
                    _sampleData[x, z] = SampleStatus.None;
                }
            }

            _needErosionSamples = new List<Sample>();
            _interpolatingSamples = new List<Sample>();
            _interpolatingSamplesBackup = new List<Sample>();
            _underModifiedSamples = new List<Sample>();
            _modifiedSamples = new List<int>();
            _modifiedSamplesBackup = new List<int>();

            _particleGenerator = new ParticleGenerator(_obiSolver, this, _obiEmitter);

            _particleMerger = new ParticleMerger(this, mergeThreshold);
            _particleMerger.OnParticleMerged += OnParticleMergedEvent;

            _eroder = new Eroder(this, slopeThreshold, compressionRatio);

            // The end-of-frame loop starts before the initialized flag is set and keeps running
            // for the life of the component.
            StartCoroutine(EndOfFrameActions());
            _isInitialized = true;
            if (InitializedEvent != null)
            {
                InitializedEvent();
            }
        }
        #endregion

        #region Tasks
        /// <summary>
        /// Clearing UnderModifier through SetSampleStatus also queues each of these samples for an
        /// erosion check, so samples freed by a modifier are checked for erosion.
        /// </summary>
        void ClearUnderModifierSamples()
        {
            foreach(Sample sam in _underModifiedSamples)
            {
                SetSampleStatus(sam.x, sam.z, SampleStatus.UnderModifier, false);
            }

            _underModifiedSamples.Clear();
        }

        /// <summary>
        /// At this point _modifiedSamplesBackup holds this frame's de-duplicated indices, whose
        /// flags are cleared (which queues erosion checks), while _modifiedSamples holds the
        /// previous frame's list, which is simply emptied for reuse. Each flat index is split back
        /// into x = id % NumSamplesX and z = id / NumSamplesX.
        /// </summary>
        void ClearModifiedSamples()
        {
            foreach(int id in _modifiedSamplesBackup)
            {
                SetSampleStatus(id% _numSamplesX, id / _numSamplesX, SampleStatus.Modified, false);
            }

            _modifiedSamples.Clear();
        }

        /// <summary>
        /// Clearing NeedsErosionCheck does not queue anything further, so this runs without further
        /// side effects.
        /// </summary>
        void ClearNeedErosionSamples()
        {
            foreach(Sample sam in _needErosionSamples)
            {
                SetSampleStatus(sam.x, sam.z, SampleStatus.NeedsErosionCheck, false);
            }

            _needErosionSamples.Clear();
        }

        /// <summary>
        /// Pads the collider by twice the renderer's visual merge distance when visual merging is
        /// on, and by nothing otherwise.
        /// </summary>
        void UpdateCollider()
        {
            // Get size of particles
            float colliderPadding = _terrainRenderer.enableVisualMerge ? _terrainRenderer.visualMergeDistance * 2 : 0;
            _internalTerrain.UpdateCollider(colliderPadding);
        }
        #endregion

        #region SampleIndex utilities
        /// <summary>
        /// Row-major flattening along X: with 100 samples in X, sample (3, 2) becomes 2 * 100 + 3 =
        /// 203.
        /// </summary>
        public int FromTwoToOneDimensionIndex(int x, int z)
        {
            return (z * _numSamplesX + x);
        }

        /// <summary>
        /// Inverse of the above: with 100 samples in X, index 203 gives z = 2 and x = 3.
        /// </summary>
        public void FromOneToTwoDimensionIndex(int index, out int x, out int z)
        {
            z = index / _numSamplesX;
            x = index % _numSamplesX;
        }
        #endregion

        #region Get Heights and positions
        // If position is outside the terrain bounds, the re turns false.
        public bool IsPositionOverTerrain(float x, float z)
        {
            // The bounds are inclusive on all four edges, using the extents stored in Initialize.
            return x >= _minX && x <= _maxX && z >= _minZ && z <= _maxZ;
        }

        // Returns the sample nearest to the given position
        public int GetNearestSampleX(float posX, bool ceil=false)
        {
            // Return 0 if out of bound, this way it wont throw exceptions in other functions: for example when unregistering mergedParticles, they turn out of bounds because they are no longer added to the solver and no longer updated     
            posX = Mathf.Clamp(posX, _minX, _maxX);

            // Converts to an offset from the transform position, which the code treats as the
            // position of sample 0.
            posX -= transform.position.x;
            // Adding half a sample before the floor rounds to the nearest sample: with spacing 1,
            // an offset of 2.4 becomes 2.9 and gives 2, while 2.6 becomes 3.1 and gives 3; with
            // ceil, 2.4 gives 3.
            posX += _sampleSizeX/2;
            posX /= _sampleSizeX;
            
            if(ceil) return Mathf.CeilToInt(posX);
            else return Mathf.FloorToInt(posX);
        }
        
        // Returns the sample nearest to the given position
        public int GetNearestSampleZ(float posZ, bool ceil=false)
        {
            // Same clamping and rounding as GetNearestSampleX, applied along Z.
            posZ = Mathf.Clamp(posZ, _minZ, _maxZ);

            posZ -= transform.position.z;
            posZ += _sampleSizeZ/2;
            posZ /= _sampleSizeZ;
            
            if(ceil)
                return Mathf.CeilToInt(posZ);
            else
                return Mathf.FloorToInt(posZ);
        }

        // Returns the size of each terrain sample
        public Vector2 GetSampleSize()
        {
            return new Vector2(_sampleSizeX, _sampleSizeZ);
        }

        // Returns the target heights of all terrain samples
        public float[,] GetTargetHeights()
        {
            // Returns the live array, not a copy; writing into it changes targets without updating
            // the Interpolating flags or lists.
            return _targetHeights;
        }

        /// <summary>
        /// Gives the sample's local grid position, optionally with its height in world units and
        /// offset by transform.position. Only translation is applied, not rotation or scale. Throws
        /// for indices outside the grid.
        /// </summary>
        public Vector3 GetPositionFromSample(int sampleX, int sampleZ, bool includeHeight=false, bool worldSpace=false)
        {
            if(sampleX >= _numSamplesX || sampleZ >= _numSamplesZ || sampleX < 0 || sampleZ < 0)
            {
                throw new ArgumentException("Sample index is out of range : " + sampleX + " - " + sampleZ);
            }
            
            Vector3 position = new Vector3(sampleX*_sampleSizeX, 0, sampleZ*_sampleSizeZ);

            if(includeHeight)
            {
                position.y = GetHeight(sampleX, sampleZ, false);
            }

            if(worldSpace)
            {
                position += transform.position;
            }
            
            return position;
        }
        #endregion

        #region Set/Offset Height Functions
        // Sets the height for the sample in x and z. Normalized or not. Returns the differencial applied (changes clamping and other stuff)
        public float SetHeightOffset(int sampleX, int sampleZ, float heightOffset, bool normalizedValue = true)
        {
            // A zero offset returns before any write, so the sample is not marked dirty or
            // modified.
            if(heightOffset == 0)
                return 0;

            // Out-of-range samples are ignored and report 0, unlike the target-height setters,
            // which throw.
            if(sampleX >= _numSamplesX || sampleZ >= _numSamplesZ || sampleX < 0 || sampleZ < 0)
            {
                return 0;
            }
            
            if(!normalizedValue)
            {
                // World units become normalized by dividing by the maximum height: with a maximum
                // of 100, an offset of 5 becomes 0.05.
                heightOffset /= _maxSizeY;
            }

            float previousHeight = GetHeight(sampleX, sampleZ, true);
            float newHeight = SetHeight_Internal(sampleX, sampleZ, previousHeight + heightOffset);

            // Reports the change actually applied after clamping and any grow-stopping limit: from
            // 0.98, asking for +0.05 clamps to 1 and returns 0.02, or 2 world units with a maximum
            // of 100.
            heightOffset = newHeight - previousHeight;

            if(!normalizedValue)
            {          
                return heightOffset * _maxSizeY;
            }

            return heightOffset;
        }

        /// <summary>
        /// Returns the height actually stored after clamping and any grow-stopping limit, in the
        /// units requested.
        /// </summary>
        public float SetHeight(int sampleX, int sampleZ, float newHeight, bool normalizedValue = true)
        {
            if(sampleX >= _numSamplesX || sampleZ >= _numSamplesZ || sampleX < 0 || sampleZ < 0)
            {
                return 0;
            }
            
            if(!normalizedValue)
            {
                newHeight /= _maxSizeY;
            }

            newHeight = SetHeight_Internal(sampleX, sampleZ, newHeight);

            if(!normalizedValue)
            {          
                return newHeight * _maxSizeY;
            }

            return newHeight;
        }

        // IMPORTANT: THE ONLY FUNCTTION THAT SHOULD SET HEIGHTS!!!! 
        private float SetHeight_Internal(int x, int z, float height)
        {
            // Make sure not to surpass earlier created walls
            height = Mathf.Clamp(height, 0, 1);
            // Marked dirty before the no-change check, so even a write of the same height leads to
            // a collider rebuild at the next FrameStartupActions.
            _isDirty = true;

            // When setting a height lower than the current, under modified samples stop working, the underModified samples will only let grow instead of shrink
            float currentHeight = GetHeight(x, z, true);
            float deltaHeight = height - currentHeight;

            // An unchanged height adds no Modified flag and no entry to _modifiedSamples.
            if(deltaHeight == 0)
            {
                return height;
            }

            // If height is being increased, touching a side when an underModifier is nearby, dissallow it
            if(deltaHeight > 0)
            {
                // Only samples under an active modifier are checked for obstacles; other samples
                // rise freely up to the clamp.
                if(GetSampleStatus(x, z, SampleStatus.UnderModifier))
                {
                    // The ray length is the requested rise in world units: with a maximum of 100,
                    // going from 0.5 to 0.6 casts 10 units.
                    float maxActiveWorldDistance = deltaHeight * _internalTerrain.GetMaxHeight();
                    // The ray starts at the sample's current world-space surface point and points
                    // straight up.
                    if(Physics.Raycast(new Ray(GetPositionFromSample(x, z, true, true), Vector3.up), out RaycastHit info, maxActiveWorldDistance, growStoppingLayers.value))
                    {
                        // Growth stops just short of the hit: a hit 4 units up gives a rise of
                        // 3.999 units, so from 0.5 with a maximum of 100 the height becomes
                        // 0.53999.
                        deltaHeight = info.distance - 0.001f;
                        height = currentHeight + (deltaHeight / _internalTerrain.GetMaxHeight());  
                    }
                }
            }

            // The wrapper is the only place the real height is stored; the flags and lists below
            // only record that it changed.
            _internalTerrain.SetHeight(x, z, height);
            
            // Sample is modified, anounce this
            _modifiedSamples.Add(FromTwoToOneDimensionIndex(x, z));
            // Marked Modified so that clearing the flag at end of frame queues an erosion check.
            SetSampleStatus(x, z, SampleStatus.Modified, true);

            return height;
        }
        #endregion

        #region Target Height Functions (For smooth changes
        // Sets the height for the sample in x and z. Normalized or not
        public void SetTargetHeight(int sampleX, int sampleZ, float height, bool normalizedValue = true)
        {
            // Unlike SetHeight, an out-of-range index throws here instead of being ignored.
            if(sampleX >= _numSamplesX || sampleZ >= _numSamplesZ || sampleX < 0 || sampleZ < 0)
            {
                throw new ArgumentException("Sample index is out of range");
            }
            
            if(!normalizedValue)
            {
                height /= _maxSizeY;
            }

            // Make sure not to surpass earlier created walls
            height = Mathf.Clamp(height, 0 , 1);

            // Only the target changes; the real height follows step by step in
            // InterpolateToTargetHeight.
            _targetHeights[sampleX, sampleZ] = height;


            // If the target already equals the current height the Interpolating flag is cleared,
            // which also queues an erosion check; otherwise the sample joins the interpolation
            // list the first time its flag is set.
            float currentHeight = GetHeight(sampleX, sampleZ, true);
            if(currentHeight == height)
            {
                SetSampleStatus(sampleX, sampleZ, SampleStatus.Interpolating, false);
            }
            else
            {
                SetSampleStatus(sampleX, sampleZ, SampleStatus.Interpolating, true);
            }
        }

        // Sets the height for the sample in x and z. Normalized or not. Returns the differencial applied (changes clamping and other stuff)
        public float SetTargetHeightOffset(int sampleX, int sampleZ, float heightOffset, bool normalizedValue = true)
        {
            // A zero offset returns before any bounds check or flag change.
            if(heightOffset == 0)
                return 0;

            if(sampleX >= _numSamplesX || sampleZ >= _numSamplesZ || sampleX < 0 || sampleZ < 0)
            {
                throw new ArgumentException("Sample index is out of range");
            }
            
            if(!normalizedValue)
            {
                heightOffset /= _maxSizeY;
            }

            // The offset is added to the current target, not to the current height, so repeated
            // calls build on earlier targets that have not been reached yet.
            float newHeight = _targetHeights[sampleX, sampleZ] + heightOffset;

            // Make sure not to surpass earlier created walls
            newHeight = Mathf.Clamp(newHeight, 0, 1);

            // Reports the offset left after clamping: a target of 0.9 with +0.2 clamps to 1 and
            // returns 0.1.
            heightOffset = newHeight - _targetHeights[sampleX, sampleZ];
            _targetHeights[sampleX, sampleZ] = newHeight;

            float currentHeight = GetHeight(sampleX, sampleZ, true);

            if(currentHeight == newHeight)
            {
                SetSampleStatus(sampleX, sampleZ, SampleStatus.Interpolating, false);
            }
            else
            {
                SetSampleStatus(sampleX, sampleZ, SampleStatus.Interpolating, true);
            }

            // The offset applied to the target after clamping, in the units given.
            return normalizedValue ? heightOffset : heightOffset * _maxSizeY;
        }

        /// <summary>
        /// Sets the target to the current height, which stops any pending interpolation; the
        /// explicit clear also queues an erosion check.
        /// </summary>
        public void ResetTargetHeight(int x, int z)
        {
            SetTargetHeight(x, z, GetHeight(x, z, true), true);
            SetSampleStatus(x, z, SampleStatus.Interpolating, false);
        }
        #endregion

        #region Sample status
        /// <summary>
        /// All bits of the given flag must be set; the method does no bounds check, so a bad index
        /// throws.
        /// </summary>
        public bool GetSampleStatus(int x, int z, SampleStatus flag)
        {
            return (_sampleData[x,z] & flag) == flag;
        }

        /// <summary>
        /// Out-of-range samples are ignored. Setting Interpolating or NeedsErosionCheck adds the
        /// sample to its list only when the bit was clear, and setting UnderModifier marks the
        /// whole surrounding square.
        /// </summary>
        public void SetSampleStatus(int x, int z, SampleStatus flag, bool newStatus)
        {
            if(x< 0 || z < 0 || x >= _numSamplesX || z >=_numSamplesZ)
            {
                return;
            }

            if(newStatus)
            {
                Sample sample = new Sample(x, z);
                // Checked before the bit is set below, so a sample is listed only on the
                // clear-to-set transition.
                if(flag == SampleStatus.Interpolating && !GetSampleStatus(x, z, flag))
                {
                    _interpolatingSamples.Add(sample);
                }
                else if(flag == SampleStatus.NeedsErosionCheck && !GetSampleStatus(x, z, flag))
                {
                    _needErosionSamples.Add(sample);
                }
                else if(flag == SampleStatus.UnderModifier)
                {
                    ActivateUnderModifiedSample(x, z);
                }

                _sampleData[x, z] |= flag;
            }
            else
            {
                // Clearing the bit does not remove the sample from _interpolatingSamples;
                // InterpolateToTargetHeight still processes any entry left in that list.
                _sampleData[x, z] &= ~flag;

                // Automatically add erosion when stop being interpolated
                if(flag == SampleStatus.Modified)
                {
                    // Clearing Modified, UnderModifier or Interpolating, even when the bit was
                    // already clear, queues an erosion check. The recursive call sets
                    // NeedsErosionCheck, which does not recurse again.
                    SetSampleStatus(x, z, SampleStatus.NeedsErosionCheck, true);
                }
                
                if(flag == SampleStatus.UnderModifier)
                {
                    SetSampleStatus(x, z, SampleStatus.NeedsErosionCheck, true);
                }
                else if(flag == SampleStatus.Interpolating)
                {   
                    SetSampleStatus(x, z, SampleStatus.NeedsErosionCheck, true);
                }
            }
        }

        /// <summary>
        /// Marks the square of radius activeAreaOffsetSamples clipped to the grid: with radius 2,
        /// sample (0, 0) marks x and z from 0 to 2, which is 9 samples.
        /// </summary>
        void ActivateUnderModifiedSample(int in_x, int in_z)
        {
            for(int x=in_x-activeAreaOffsetSamples; x<=in_x+activeAreaOffsetSamples; x++)
            {
                if(x >= 0 && x < _numSamplesX)
                {
                    for(int z=in_z-activeAreaOffsetSamples; z<=in_z+activeAreaOffsetSamples; z++)
                    {
                        if(z >= 0 && z < _numSamplesZ)
                        {
                            // Listed only when not yet flagged, so each sample appears once until
                            // ClearUnderModifierSamples runs at the next frame start.
                            if(!GetSampleStatus(x, z, SampleStatus.UnderModifier)) // To avoid our sample removal
                            {
                                _underModifiedSamples.Add(new Sample(x, z));
                            }

                            _sampleData[x, z] |= SampleStatus.UnderModifier;
                        }
                    }
                }
            }
        }
        #endregion 

        #region Terrain geometry info
        // Gets the height from sample in x and z
        public float GetHeight(int x, int z, bool normalized = true, bool worldSpace=false)
        {
            // The wrapper stores normalized heights; the given units and world offset are applied
            // on top, and there is no bounds check.
            float height = _internalTerrain.GetHeight(x,z);

            if(!normalized)
            {
                height *= _maxSizeY;
            }

            if(worldSpace)
            {
                height += transform.position.y;
            }

            return height;
        }

        // Gets the target height from sample in x and z
        public float GetTargetHeight(int x, int z,  bool normalized = true)
        {
            // Reads the target array directly, so an out-of-range index throws.
            float height = _targetHeights[x, z];

            if(!normalized)
            {
                height *= _maxSizeY;
            }

            return height;
        }

        // Gets the elevation of the terrain. Not a real height, but the highest terrain position in world space, normalized useless fr this, its always worldspace.
        public float GetTerrainTopPos(bool worldPosition=false)
        {
            // Uses the top of the wrapper's bounds and lowers it by the visual merge distance when
            // visual merging is enabled.
            float topPos = _internalTerrain.GetBounds().max.y;

            if(worldPosition)
            {
                topPos += transform.position.y;
            }

            if (_terrainRenderer.enableVisualMerge)
            {
                topPos -= _terrainRenderer.visualMergeDistance;
            }

            return topPos;
        }
        #endregion

        #region Processing internal times (interpolation, erosion, etc
        /// <summary>
        /// Runs in FixedUpdate and moves each listed sample by the same normalized step: speed 0.2
        /// with a 0.02 s step gives 0.004. A gap of 0.01 takes two steps of 0.004 and then snaps
        /// the remaining 0.002.
        /// </summary>
        void InterpolateToTargetHeight()
        {
            if(_interpolatingSamples.Count <= 0)
                return;

            // The step is based on Time.fixedDeltaTime, so the speed does not depend on the
            // rendering frame rate.
            float offset = interpolationSpeed * Time.fixedDeltaTime;

            // Receives only the samples that still need steps after this pass.
            _interpolatingSamplesBackup.Clear();
            
            foreach(Sample sam in _interpolatingSamples)
            {
                float currentHeight = _internalTerrain.GetHeight(sam.x, sam.z);
                float targetHeight = _targetHeights[sam.x, sam.z];

                // Height not equal
                float delta = targetHeight - currentHeight;
                float deltaAbs = Mathf.Abs(delta);
    
                if(deltaAbs > _interpolationThreshold)
                {
                    float deltaOffset = offset * Mathf.Sign(delta);

                    // Snap when passed
                    if(Mathf.Abs(deltaOffset) > deltaAbs)
                    {                           
                        // Every write goes through SetHeight_Internal, so interpolated samples are
                        // also flagged Modified, mark the terrain dirty and follow the
                        // grow-stopping raycast.
                        SetHeight_Internal(sam.x, sam.z, targetHeight); 
                        // Finishing a sample clears its Interpolating flag, which queues an
                        // erosion check.
                        SetSampleStatus(sam.x, sam.z, SampleStatus.Interpolating, false);
                    }
                    // Increase/decrease when not passed
                    else
                    {
                        SetHeight_Internal(sam.x, sam.z, currentHeight + deltaOffset);
                        _interpolatingSamplesBackup.Add(sam);
                    }
                }
                // When difference is low enough, snap to position
                else
                {
                    SetHeight_Internal(sam.x, sam.z, targetHeight);
                    SetSampleStatus(sam.x, sam.z, SampleStatus.Interpolating, false);
                }
            }

            // Swap lists
            _interpolatingSamples.Clear();
        
            // After the swap the next pass iterates only unfinished samples, and the emptied list
            // is reused as the next backup.
            List<Sample> temp = _interpolatingSamples;
            _interpolatingSamples = _interpolatingSamplesBackup;
            _interpolatingSamplesBackup = temp;
        }
        #endregion

        #region Modification of heights (set to sea level for example, and create particles
        // Modification : Cut all the terrain until the surface is equal to height
        public int CutAll(float height, bool isNormalized = true)
        {
            // Adds up the values returned by Cut for every sample in the grid.
            int num = 0;

            for(int x=0; x<_numSamplesX; x++)
            {
                for(int z=0; z<_numSamplesZ; z++)
                {
                    num+=Cut(x, z, height, isNormalized);
                }
            }

            return num;
        }
        
        // Modification : Reduce the height for a terrain sample
        public int Cut(int x, int z, float height, bool isNormalized = true)
        {            
            // Read in the same units as the requested height, so the comparison and the column
            // size below share one scale.
            float previousHeight = GetHeight(x, z, isNormalized);

            // Only lowers the terrain; samples already at or below the height are left alone and
            // contribute 0.
            if(previousHeight <= height)
            {
                return 0;
            }

            float newHeight = SetHeight(x, z, height, isNormalized);
            // The target is moved to the new height so that interpolation does not pull the sample
            // back up.
            ResetTargetHeight(x, z);

            // The column covers the height removed: a normalized cut from 0.6 to 0.4 asks for a
            // 0.2 column.
            return _particleGenerator.CreateParticleColumn(_manager._pendingParticlesData, x, z, previousHeight - newHeight, isNormalized);
        }

        // Create particles column using the feature
        public void CreateParticleColumn(int x, int z, float height, bool isNormalized = true)
        {
            // Creates the column without changing the terrain heights.
            _particleGenerator.CreateParticleColumn(_manager._pendingParticlesData, x, z, height, isNormalized);
        }
        #endregion

        #region Backup terrain and notes to modifications (for undo redo and save, events for event calling
        /// <summary>
        /// Carries a reference to the sample list, not a copy, and that list is cleared again at
        /// the next end of frame.
        /// </summary>
        public struct ModifiedTerrainData
        {
            public int id {get{return _id;}} readonly int _id;
            public List<int> modifiedSamples;

            public ModifiedTerrainData(int id, List<int> modifiedSamples)
            {
                _id = id;
                this.modifiedSamples = modifiedSamples;
            }
        }
        #endregion

        #region Particle interaction
        // This function is called externally by the particle Manager to know when this terrain object is impacted
        public void NotifyParticlesImpact(ObiSolver obiSolver, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            // Now combine the particle data with the other stuff
            if(enableMerge)
                _particleMerger.NotifyParticlesImpact(_manager, obiSolver, contactData, contactIndices, start, end);
            
            // Inform the rest of the terrain part objecst of the impact, mainly for renderer:
            _terrainRenderer.NotifyParticlesImpact(obiSolver, contactData, contactIndices, start, end);
        }
        #endregion

        #region Frame actions
        /// <summary>
        /// Waits for the end of each frame, then runs erosion (when enabled) before the modified
        /// samples are published.
        /// </summary>
        IEnumerator EndOfFrameActions()
        {
            while(true)
            {
                yield return new WaitForEndOfFrame();

                //General stuff
                if(enableErosion) 
                    ProcessNeedErosionSamples();
                ProcessModifiedSamples();
            }
        }

        void ProcessNeedErosionSamples()
        {
            // The timer advances after this check, so erosion fires on the frame after the
            // accumulated time passes the wait.
            if(_erosionTimeCounter > erosionWaitTime)
            {
                _erosionTimeCounter = 0;
                _eroder.ErodeTerrain(_needErosionSamples);
                // Clears every queued flag and empties the list after the eroder has used it.
                ClearNeedErosionSamples();
            }

            _erosionTimeCounter += Time.deltaTime;
        }

        void ProcessModifiedSamples()
        {
            // We have native samples weve been collecting until end of physics process to optimize call to main thread
            // This is the only thread modifying it, a coroutine, so it should be safe from multithreading problems.

            // Change samples from one to two dimensional arrays, decouple them, so they are not being modified
            MathUtils.RemoveDuplicatesAndSortList(_modifiedSamples);
            // Swaps in the other buffer so that this frame's indices stay fixed while new writes
            // collect in the emptied list.
            List<int> tempList = _modifiedSamples;
            _modifiedSamples = _modifiedSamplesBackup;
            _modifiedSamplesBackup = tempList;
            

            ClearModifiedSamples();

            // The event is raised only when at least one sample changed during the frame.
            if(_modifiedSamplesBackup.Count > 0)
            {
                ModifiedTerrainData data = new ModifiedTerrainData(Id, _modifiedSamplesBackup);
                
                if(OnTerrainModified != null) OnTerrainModified(data);
            }
        }

        /// <summary>
        /// Public per-frame hook that does nothing before Initialize; the under-modifier marks live
        /// for one frame and are cleared here.
        /// </summary>
        public void FrameStartupActions()
        {
            if(!_isInitialized)
                return;

            // Delete quantity of underModifications
            ClearUnderModifierSamples();
    
            // If there are modified data, update the collider. Need to do after everything for this frame has been executed
            if(_isDirty)
            {
                // The Terrain collider and the Obi tracker height data are rebuilt only when
                // something was written since the last rebuild.
                UpdateCollider();
                (_obiCollider.Tracker as ObiTerrainShapeTracker).UpdateHeightData();
                // Then the Obi collider is updated and the dirty flag is cleared, so the rebuild
                // happens once per dirty frame.
                _obiCollider.UpdateIfNeeded(this, null);
                _isDirty = false;
            }
        }
        #endregion

        // * PARTICLE OBSERVER
        void OnParticleMergedEvent(int id)
        {
            // Forwards the particle id from the merger together with this terrain's emitter.
            if(OnParticleMerged != null)
                OnParticleMerged(id, _obiEmitter);
        }

        // * MODIFICATIONS COUNTER TO UPDATE LOD AND VEGETATION
        private List<int> particlesToGrow = new List<int>();


        #region Monobehaviour functions: update and initialization of vegetation
        // Call this function to reset the state of the terrain. I it'a technical one, heights are kept ok
        internal void Reset()
        {
            // Forwards to the wrapper's Reset.
            _internalTerrain.Reset();
        }

        /// <summary>
        /// Counts down in fixed time and updates LOD and vegetation when the countdown runs out,
        /// then advances interpolation by one step.
        /// </summary>
        void FixedUpdate()  
        {
            if(!_isInitialized)
                return;

            // The vegetation and LODs are updated once every LODUpdateDelay seconds
            _LODUpdateDelayCounter -= Time.fixedDeltaTime;
            if(_LODUpdateDelayCounter <= 0)
            {
                // The countdown is reloaded rather than increased, so any overshoot below zero is
                // dropped.
                _LODUpdateDelayCounter = LODUpdateDelay;
                _internalTerrain.UpdateLODandVegetation();
            }

            InterpolateToTargetHeight();
        }

        void OnDestroy()
        {
            StopCoroutine(EndOfFrameActions());

            // Destroys the emitter's material at once if the emitter and its material still exist.
            if(_obiEmitter != null && _obiEmitter.EmitterMaterial != null)
            {
                DestroyImmediate(_obiEmitter.EmitterMaterial);
            }
        }
        #endregion
    }


}
