/*
 * A debug helper that sits on the same object as a DeformableTerrain. It lets a tester trigger
 * terrain operations with a key, pick a sample with the arrow keys, log the total volume and draw
 * gizmos for samples, bounds and target heights. OnEnable waits for the terrain's
 * InitializedEvent, and until that fires, Update and FixedUpdate return at once. Update clamps the
 * selected sample, reads input and raises actionPressed; the next FixedUpdate runs the chosen
 * action once and clears the flag. After a fake particle is created, every FixedUpdate pins the
 * emitter's first particle to fakeParticleTransform.
 */
using System.Collections.Generic;
using Obi;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Utilits to debug the funcionality of the class
    /// </summary>
    [RequireComponent(typeof(DeformableTerrain))]
    public class DebugUtils : MonoBehaviour
    {
        /// <summary>
        /// Possible actions you can trigger using the action key
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// Each value selects one case of the switch in FixedUpdate. Most act on the sample at
            /// CurrentSampleX, CurrentSampleZ. CREATE_RANDOM_PARTICLE picks its own sample, and
            /// CREATE_FAKE_PARTICLE, CUT_ALL, CREATE_DOUBLE_MESH_OBJECT and RUN_UNIT_TESTS ignore
            /// the selection.
            /// </summary>
            CREATE_RANDOM_PARTICLE,
            CREATE_PARTICLES,
            CREATE_FAKE_PARTICLE,
            SET_HEIGHT,
            SET_HEIGHT_OFFSET,

            SET_TARGET_HEIGHT,
            SET_TARGET_HEIGHT_OFFSET,

            SET_HEIGHT_AND_ERODE,

            MERGE_PARTICLE,
            CUT,
            CUT_ALL,
            MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE,
            CREATE_DOUBLE_MESH_OBJECT,
            RUN_UNIT_TESTS
        }

        [Header("GLOBAL")]
        [Tooltip("Prints the sum of all masses from terrain height 0 in the console")]
        public bool PrintTerrainTotalVolume = false;
        /// <summary>
        /// Seconds between total-volume logs. Update adds Time.deltaTime and logs once the sum
        /// exceeds this value, then resets the sum to zero, so the default of 1 gives about one log
        /// per second.
        /// </summary>
        public float PrintUpdateTime = 1;

        [Tooltip("When the terrain needs to grow, it will display lines towards the target position")]
        public bool drawTargetHeights = false;

        [Header("BOUNDING BOX OPTIONS")]
        [Tooltip("Show the biggest bounding box of the terrain")]
        public bool drawMaximumBoundingBox = false;
        [Tooltip("Which color to use for the bounding box")]
        public Color maximumBoundingBoxColor = Color.red;

        [Tooltip("Show the bounding box of the terrain")]
        public bool drawBoundingBox = false;
        [Tooltip("Which color to use for the bounding box")]
        public Color boundingBoxColor = Color.black;

        [Header("DISCRETE SHADING OPTIONS")]
        public bool drawDiscreteMesh = false;
        [Tooltip("the separation between boxes")]
        public float representationWidthOffset = 0.2f;
        [Tooltip("The height of the boxes")]
        public float representationHeight = 0.1f;

        [Tooltip("Which color to use for samples")]
        public Color sampleBaseColor = Color.white;
        /// <summary>
        /// When on, DrawDiscreteMesh calls GetSampleStatus with highlightedSampleType for each
        /// sample and uses highlightedSampleColor where it returns true. The selected sample stays
        /// red while DrawCurrentSample is on.
        /// </summary>
        public bool drawHighlightedSample = false;
        [Tooltip("Special samples will have a different color")]
        public DeformableTerrain.SampleStatus highlightedSampleType = DeformableTerrain.SampleStatus.None;
        [Tooltip("highlighted samples of the chosen type will be this color")]
        public Color highlightedSampleColor = Color.green;

        [Tooltip("The type of effects to test. Read the script to see the list of actions")]
        public ActionType actionToPerform = ActionType.CREATE_RANDOM_PARTICLE;
        [Header("SAMPLE ACTIONS")]
        [Tooltip("Press this key with focus on the Game Window to execute action on sample or globally")]
        public KeyCode actionKey = KeyCode.Space;

        /// <summary>
        /// Selected sample indices, read by most actions, the current-sample gizmo and the height
        /// label. Update clamps them to 0..NumSamples-1 every frame, so out-of-range values typed
        /// in the inspector are pulled back.
        /// </summary>
        public int CurrentSampleX = 0;
        public int CurrentSampleZ = 0;
        public bool SelectSampleWithArrows = false;

        /// <summary>
        /// Read only by CREATE_PARTICLES, which multiplies ParticleDiameter by it for the third
        /// argument of CreateParticleColumn; 3 with a diameter of 0.1 passes 0.3.
        /// </summary>
        public int NumberOfParticlesToGenerate = 1;

        /// <summary>
        /// When on, CUT and CUT_ALL log the integer returned by Cut or CutAll.
        /// </summary>
        public bool PrintNParticlesCreatedWhenCut = false;

        public bool DrawCurrentSample = false;
        /// <summary>
        /// Minimum seconds between arrow-key steps. The counter resets to zero on each step, so a
        /// held key moves at most one sample per 0.1 seconds, plus the overshoot of the frame that
        /// crossed the limit.
        /// </summary>
        float arrowSelectCounterMax = 0.1f;

        public bool DisplayCurrentSampleHeight = false;
        [Tooltip("Height is given from 0 to 1 (maximum height on terrain settings) or in world space units")]
        public bool IsHeightNormalized = false;
        /// <summary>
        /// Passed unchanged to SetHeight, SetHeightOffset, SetTargetHeight or SetTargetHeightOffset
        /// together with IsHeightNormalized, so how it is read follows that flag.
        /// </summary>
        public float Height = 0;
        [Tooltip("Where it is around the center of the sample (-0.5 on the left, 0.5 on the right)")]
        [Range(-0.5f, 0.5f)]
        public float xPercentage = 0.25f;
        [Tooltip("Where it is around the center of the sample (-0.5 on the bottom, 0.5 on the top)")]
        [Range(-0.5f, 0.5f)]
        public float zPercentage = 0.25f;

        [Tooltip("The offset between pairs of vertices for the double mesh. Has to be more than 0")]
        public float doubleMeshOffset = 0.5f;

        [Tooltip("This transform will be moving the fake particle after executing Create Fake Particle action")]
        public Transform fakeParticleTransform;
        [Tooltip("The volume assigned to the fake particle, if present. It will be calculated at first, then you can modify it")]
        public float FakeParticleVolume = 0;

        /// <summary>
        /// Built in OnEnable with font size 20 and used only for the height label in OnGUI.
        /// </summary>
        private GUIStyle style;
        private DeformableTerrain _terrain;
        /// <summary>
        /// GetKeyDown is true only in the frame the key goes down, and FixedUpdate may run zero or
        /// several times per frame. Update therefore stores the press here, and the next
        /// FixedUpdate clears it and runs the action once; several presses before that FixedUpdate
        /// yield a single action.
        /// </summary>
        bool actionPressed;
        float arrowSelectCounter;
        /// <summary>
        /// Set only by a successful CreateFakeParticle and never cleared in this class, so the
        /// pinning in FixedUpdate continues for the rest of the component's life.
        /// </summary>
        bool drawFakeParticle;
        /// <summary>
        /// Set by OnTerrainInitialized. Update and FixedUpdate return early while it is false,
        /// whereas OnDrawGizmos and OnGUI check the terrain's IsInitialized directly.
        /// </summary>
        bool _isTerrainInitialized;
        /// <summary>
        /// Seconds accumulated since the last volume log; reset to zero on each log.
        /// </summary>
        float printTimeCounter;

        /// <summary>
        /// Subscribes before checking IsInitialized, so the handler runs either now, when the
        /// terrain is already ready, or later from the event. The handler unsubscribes itself after
        /// it runs.
        /// </summary>
        void OnEnable()
        {
            _terrain = GetComponent<DeformableTerrain>();
            style = new GUIStyle();
            style.fontSize = 20;
            _terrain.InitializedEvent += OnTerrainInitialized;
            if (_terrain.IsInitialized)
            {
                OnTerrainInitialized();
            }
        }

        void OnTerrainInitialized()
        {
            // Example: samples of 0.5 by 0.5 with a particle diameter of 0.2 give 0.5 × 0.5 × 0.2
            // = 0.05.
            FakeParticleVolume = _terrain.SampleSizeX * _terrain.SampleSizeZ * _terrain.ParticleDiameter;
            _isTerrainInitialized = true;
            _terrain.InitializedEvent -= OnTerrainInitialized;
        }

        private void FixedUpdate()
        {
            if (!_isTerrainInitialized)
            {
                return;
            }
            if (actionPressed)
            {
                // Cleared before the switch runs, so a press triggers the action only once even if
                // the action throws.
                actionPressed = false;
                // A new System.Random is created on each press. Next's upper bound is exclusive,
                // so CREATE_RANDOM_PARTICLE picks X in 0..NumSamplesX-1 and Z in 0..NumSamplesZ-1,
                // with one particle diameter as the third argument.
                System.Random random = new System.Random();
                switch (actionToPerform)
                {
                    case ActionType.CREATE_RANDOM_PARTICLE:
                        _terrain.CreateParticleColumn(random.Next(0, _terrain.NumSamplesX), random.Next(0, _terrain.NumSamplesZ), _terrain.ParticleDiameter, false);
                        break;
                    case ActionType.CREATE_PARTICLES:
                        _terrain.CreateParticleColumn(CurrentSampleX, CurrentSampleZ, _terrain.ParticleDiameter * NumberOfParticlesToGenerate, false);
                        break;
                    case ActionType.CREATE_FAKE_PARTICLE:
                        CreateFakeParticle();
                        break;
                    case ActionType.SET_HEIGHT:
                        _terrain.SetHeight(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized);
                        // Direct height changes are followed by ResetTargetHeight on the same
                        // sample, while the two target-height actions below change only the
                        // target.
                        _terrain.ResetTargetHeight(CurrentSampleX, CurrentSampleZ);
                        break;
                    case ActionType.SET_HEIGHT_OFFSET:
                        _terrain.SetHeightOffset(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized);
                        _terrain.ResetTargetHeight(CurrentSampleX, CurrentSampleZ);
                        break;
                    case ActionType.SET_TARGET_HEIGHT:
                        _terrain.SetTargetHeight(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized);
                        break;
                    case ActionType.SET_TARGET_HEIGHT_OFFSET:
                        _terrain.SetTargetHeightOffset(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized);
                        break;
                    case ActionType.SET_HEIGHT_AND_ERODE:
                        // Unlike SET_HEIGHT, this leaves the target height untouched and instead
                        // sets the NeedsErosionCheck status on the sample.
                        _terrain.SetHeight(CurrentSampleX, CurrentSampleZ, Height, IsHeightNormalized);
                        _terrain.SetSampleStatus(CurrentSampleX, CurrentSampleZ, DeformableTerrain.SampleStatus.NeedsErosionCheck, true);
                        break;
                    case ActionType.MERGE_PARTICLE:
                        _terrain._particleMerger.MergeParticleTest(CurrentSampleX, CurrentSampleZ, xPercentage, zPercentage);
                        break;
                    case ActionType.CUT:
                        {
                            // CUT and CUT_ALL pass 0 and true as their extra arguments. Each case
                            // has its own braces so that both can declare result.
                            int result = _terrain.Cut(CurrentSampleX, CurrentSampleZ, 0, true);
                            if (PrintNParticlesCreatedWhenCut)
                            {
                                Debug.Log("Created particles after cut on sample " + CurrentSampleX + "," + CurrentSampleZ + " : " + result);
                            }
                            break;
                        }
                    case ActionType.CUT_ALL:
                        {
                            int result = _terrain.CutAll(0, true);
                            if (PrintNParticlesCreatedWhenCut)
                            {
                                Debug.Log("Created particles after cut: " + result);
                            }
                            break;
                        }
                    case ActionType.MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE:
                        // The returned value is added to the y of the sample's position. The
                        // result moves the fake particle only if a transform is assigned; without
                        // one, the height is computed and discarded.
                        float diff = MeshUtils.FindMinParticleHeightWithNoCollision(_terrain, _terrain.ParticleRadius, CurrentSampleX, CurrentSampleZ, _terrain.NumSamplesX, _terrain.NumSamplesZ);
                        Vector3 terrainPos = _terrain.GetPositionFromSample(CurrentSampleX, CurrentSampleZ, true, true);
                        terrainPos.y += diff;
                        if (fakeParticleTransform != null)
                            fakeParticleTransform.position = terrainPos;
                        break;
                    case ActionType.CREATE_DOUBLE_MESH_OBJECT:
                        List<Vector3> doubleMeshVertices = new List<Vector3>();
                        // CreateDoubleGrid fills doubleMeshVertices, which are then set on the
                        // returned mesh. Each press creates a new unparented object at the world
                        // origin, so repeated presses stack copies.
                        Mesh doubleMesh = MeshUtils.CreateDoubleGrid(doubleMeshVertices, _terrain.NumSamplesX, _terrain.NumSamplesZ, _terrain.SampleSizeX, _terrain.SampleSizeZ, doubleMeshOffset);
                        doubleMesh.SetVertices(doubleMeshVertices);
                        GameObject doubleMeshObject = new GameObject("DoubleMeshObject_DEBUG_DELETE_ME");
                        doubleMeshObject.AddComponent<MeshFilter>().mesh = doubleMesh;
                        // Shader.Find looks the shader up by name at run time.
                        doubleMeshObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
                        break;
                    case ActionType.RUN_UNIT_TESTS:
                        Debug.Log(">>>>> RUNNING UNIT TESTS FOR DEFORMABLE TERRAINS <<<<<");
                        Debug.Log("If any unit test fails, an error will be shown afterwards");

                        // These calls return nothing here; a failure shows only as an error logged
                        // by the test itself.
                        MeshUtils.Test_GetPerpendicularVector();
                        MeshUtils.Test_GetHeightOnVector();
                        MeshUtils.Test_FindMinParticleHeightWithNoCollision();

                        break;
                    default:
                        break;

                }

            }
            // Pins the emitter's first particle on each physics step. Its velocity is set to zero
            // and its inverse mass to zero, which Obi treats as an immovable particle, and its
            // position is copied from fakeParticleTransform, so moving that transform drags the
            // particle.
            if (drawFakeParticle)
            {
                int id = _terrain._obiEmitter.particleIndices[0];
                _terrain._obiSolver.velocities[id] = Vector3.zero;
                _terrain._obiSolver.invMasses[id] = 0;
                _terrain._obiSolver.positions[id] = fakeParticleTransform.position;
            }
        }

        void Update()
        {
            if (!_isTerrainInitialized)
            {
                return;
            }
            // Clamping comes before input handling, so arrow steps and actions start from an
            // in-range sample.
            CurrentSampleX = Mathf.Clamp(CurrentSampleX, 0, _terrain.NumSamplesX - 1);
            CurrentSampleZ = Mathf.Clamp(CurrentSampleZ, 0, _terrain.NumSamplesZ - 1);
            if (Input.GetKeyDown(actionKey))
            {
                actionPressed = true;
            }
            if (SelectSampleWithArrows)
            {
                arrowSelectCounter += Time.deltaTime;
                // Ticks only while SelectSampleWithArrows is on. Keys are checked left, right,
                // down, up with else-if, so holding two keys moves along one axis per tick. At a
                // grid edge the step is zero; for example, CurrentSampleX 0 with left held stays
                // 0.
                if (arrowSelectCounter > arrowSelectCounterMax)
                {
                    arrowSelectCounter = 0;
                    if (Input.GetKey(KeyCode.LeftArrow))
                    {
                        CurrentSampleX -= CurrentSampleX > 0 ? 1 : 0;
                    }
                    else if (Input.GetKey(KeyCode.RightArrow))
                    {
                        CurrentSampleX += CurrentSampleX < _terrain.NumSamplesX - 1 ? 1 : 0;
                    }
                    else if (Input.GetKey(KeyCode.DownArrow))
                    {
                        CurrentSampleZ -= CurrentSampleZ > 0 ? 1 : 0;
                    }
                    else if (Input.GetKey(KeyCode.UpArrow))
                    {
                        CurrentSampleZ += CurrentSampleZ < _terrain.NumSamplesZ - 1 ? 1 : 0;
                    }
                }
            }

            if (PrintTerrainTotalVolume)
            {
                printTimeCounter += Time.deltaTime;
                if (printTimeCounter > PrintUpdateTime)
                {
                    printTimeCounter = 0;
                    var sizeX = _terrain.SampleSizeX;
                    var sizeZ = _terrain.SampleSizeZ;
                    var numX = _terrain.NumSamplesX;
                    var numZ = _terrain.NumSamplesZ;
                    // Volume is the sum of sample heights times one sample's area. Example: a 2 by
                    // 2 grid of 0.5 by 0.5 samples, each 1 high, gives an area of 0.25 and a total
                    // of 4 × 1 × 0.25 = 1.
                    float sampleArea = sizeX * sizeZ;
                    float totalVolume = 0;
                    for (int x = 0; x < numX; x++)
                    {
                        for (int z = 0; z < numZ; z++)
                        {
                            totalVolume += _terrain.GetHeight(x, z, false, false) * sampleArea;
                        }
                    }
                    Debug.Log(totalVolume);
                }
            }
        }

        private void OnDrawGizmos()
        {
            // OnDrawGizmos also runs in the editor outside play mode, so it returns unless the
            // game is playing, this component is enabled and the terrain was fetched and
            // initialized.
            if (!enabled || !Application.isPlaying || _terrain == null || !_terrain.IsInitialized)
            {
                return;
            }
            if (drawTargetHeights)
            {
                for (int x = 0; x < _terrain.NumSamplesX; x++)
                {
                    for (int z = 0; z < _terrain.NumSamplesZ; z++)
                    {
                        var targetHeight = _terrain.GetTargetHeight(x, z, false);
                        // This sample position is shifted by transform.position before drawing.
                        // The yellow line runs from the current height straight up or down to the
                        // target height; Debug.DrawLine draws it in the Scene view.
                        var pos = _terrain.GetPositionFromSample(x, z, true, false);
                        // Approximately skips samples already at their target, so only pending
                        // changes appear.
                        if (!Mathf.Approximately(pos.y, targetHeight))
                        {
                            var offset = new Vector3(0, targetHeight - pos.y, 0);
                            Debug.DrawLine(transform.position + pos, transform.position + pos + offset, Color.yellow);
                        }
                    }
                }
            }
            // Skipped when drawDiscreteMesh is on, because that pass already paints the current
            // sample red.
            if (DrawCurrentSample && !drawDiscreteMesh)
            {
                Vector3 pos = _terrain.GetPositionFromSample(CurrentSampleX, CurrentSampleZ, true, true);
                Gizmos.color = Color.red;
                Gizmos.DrawCube(pos, new Vector3(_terrain.SampleSizeX - representationWidthOffset, representationHeight, _terrain.SampleSizeZ - representationWidthOffset));
            }
            if (drawDiscreteMesh)
            {
                DrawDiscreteMesh();
            }
            if (drawBoundingBox)
            {
                DrawBoundingBox();
            }
            if (drawMaximumBoundingBox)
            {
                DrawMaximumBoundingBox();
            }
        }

        private void OnGUI()
        {
            if (!_terrain.IsInitialized)
            {
                return;
            }
            if (DisplayCurrentSampleHeight)
            {
                // Reads the selected sample twice, once raw and once with the second argument true
                // for the normalized value, and shows both in one label.
                var height = _terrain.GetHeight(CurrentSampleX, CurrentSampleZ, false, false);
                var normalizedHeight = _terrain.GetHeight(CurrentSampleX, CurrentSampleZ, true, false);
                GUI.Label(new Rect(10, 10, 150, 20), "Sample Height: " + CurrentSampleX + "," + CurrentSampleZ + " -> " + height + " / Normalized -> " + normalizedHeight, style);
            }

        }

        private void DrawDiscreteMesh()
        {
            // Computed once outside the loops because every box has the same size: sample size
            // minus representationWidthOffset on X and Z, with representationHeight as thickness.
            Vector3 boundsOnRepresentation = new Vector3(_terrain.SampleSizeX - representationWidthOffset, representationHeight, _terrain.SampleSizeZ - representationWidthOffset);

            for (int x = 0; x < _terrain.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrain.NumSamplesZ; z++)
                {
                    // Colour priority: the selected sample is red when DrawCurrentSample is on,
                    // then the highlighted status decides, then the base colour.
                    if (DrawCurrentSample && CurrentSampleX == x && CurrentSampleZ == z)
                    {
                        Gizmos.color = Color.red;
                    }
                    else if (drawHighlightedSample)
                    {
                        Gizmos.color = _terrain.GetSampleStatus(x, z, highlightedSampleType) ? highlightedSampleColor : sampleBaseColor;
                    }
                    else
                    {
                        Gizmos.color = sampleBaseColor;
                    }
                    Vector3 centerOfQuad = _terrain.GetPositionFromSample(x, z, true, true);
                    // Lowering the centre by half the box height puts the top face at the sample
                    // height; a height of 0.1 puts the centre 0.05 below the surface.
                    centerOfQuad.y -= representationHeight / 2;
                    Gizmos.DrawCube(centerOfQuad, boundsOnRepresentation);
                }
            }
        }

        private void DrawBoundingBox()
        {
            Gizmos.color = boundingBoxColor;
            // Wire box of the terrain's current Bounds; DrawMaximumBoundingBox does the same for
            // MaximumBounds with its own colour.
            Gizmos.DrawWireCube(_terrain.Bounds.center, _terrain.Bounds.size);
        }

        private void DrawMaximumBoundingBox()
        {
            Gizmos.color = maximumBoundingBoxColor;
            Gizmos.DrawWireCube(_terrain.MaximumBounds.center, _terrain.MaximumBounds.size);
        }


        private bool CreateFakeParticle()
        {
            // Both checks log an error and return false without changing state. On success only
            // drawFakeParticle is set, and FixedUpdate does the pinning.
            if (_terrain._obiEmitter.ActiveParticles > 0)
            {
                Debug.LogError("Can only be used if there is no particle on the scene");
                return false;
            }
            if (fakeParticleTransform == null)
            {
                Debug.LogError("Assign a transform to the fake particle transform field");
                return false;
            }
            drawFakeParticle = true;
            return true;
        }
    }
}
