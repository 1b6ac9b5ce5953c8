/*
 * Drives the DebugUtils component on a flat 9×9 terrain 2 units high. Load sets its fields and
 * loads the scene, and holding Space for a few frames runs the chosen action on sample (4, 4).
 * Each case checks the one effect that action leaves, with no error logged. Further cases cover
 * the arrow keys moving the selected sample within the grid, and a particle counter that logs an
 * error unless its collider is a trigger.
 */
using System.Linq;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;
using Action = TellaDor.Services.DeformableTerrains.DebugUtils.ActionType;

namespace TellaDor.Tests.DeformableTerrains
{
    public class DebugToolsTests : SceneTest
    {
        Manager _manager;
        DeformableTerrain _terrain;
        DebugUtils _debug;

        /// <summary>
        /// A terrain 2 units high whose debug tools work on sample (4, 4) with a height of 1 unit.
        /// </summary>
        void Load(Action action)
        {
            _manager = TerrainScene.CreateManager();
            _terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            _debug = _terrain.gameObject.AddComponent<DebugUtils>();
            _debug.actionToPerform = action;
            _debug.CurrentSampleX = _debug.CurrentSampleZ = 4;
            _debug.Height = 1;
            _debug.NumberOfParticlesToGenerate = 2;
            _debug.PrintNParticlesCreatedWhenCut = true;
            _debug.doubleMeshOffset = 0.1f;
            _debug.fakeParticleTransform = new GameObject("Fake particle").transform;
            _debug.fakeParticleTransform.position = new Vector3(1, 5, 1);
            TerrainScene.Load();
        }

        [Theory]
        [InlineData(Action.CREATE_RANDOM_PARTICLE)]
        [InlineData(Action.CREATE_PARTICLES)]
        [InlineData(Action.CREATE_FAKE_PARTICLE)]
        [InlineData(Action.SET_HEIGHT)]
        [InlineData(Action.SET_HEIGHT_OFFSET)]
        [InlineData(Action.SET_TARGET_HEIGHT)]
        [InlineData(Action.SET_TARGET_HEIGHT_OFFSET)]
        [InlineData(Action.SET_HEIGHT_AND_ERODE)]
        [InlineData(Action.MERGE_PARTICLE)]
        [InlineData(Action.CUT)]
        [InlineData(Action.CUT_ALL)]
        [InlineData(Action.MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE)]
        [InlineData(Action.CREATE_DOUBLE_MESH_OBJECT)]
        [InlineData(Action.RUN_UNIT_TESTS)]
        public void TheActionKeyRunsTheChosenActionAtTheNextPhysicsStep(Action action)
        {
            Load(action);
            ObiEmitter emitter = _manager.GetComponent<ObiEmitter>();
            ObiSolver solver = _manager.GetComponent<ObiSolver>();

            Input.SetKey(KeyCode.Space, true);
            EngineLoop.RunFrames(3);

            float height = _terrain.GetHeight(4, 4, false);
            float target = _terrain.GetTargetHeight(4, 4, false);
            switch (action)
            {
                case Action.CREATE_RANDOM_PARTICLE: Assert.Equal(1, emitter.ActiveParticles); break;
                case Action.CREATE_PARTICLES: Assert.Equal(2, emitter.ActiveParticles); break;
                case Action.CREATE_FAKE_PARTICLE: Assert.Equal(new Vector3(1, 5, 1), (Vector3)solver.positions[emitter.particleIndices[0]]); break;
                case Action.SET_HEIGHT: Assert.Equal(1f, height, 5); break;
                // SET_HEIGHT_OFFSET adds Height to the current 2, giving 3; the target-height
                // offset case expects the same sum.
                case Action.SET_HEIGHT_OFFSET: Assert.Equal(3f, height, 5); break;
                case Action.SET_TARGET_HEIGHT: Assert.Equal(1f, target, 5); break;
                case Action.SET_TARGET_HEIGHT_OFFSET: Assert.Equal(3f, target, 5); break;
                case Action.SET_HEIGHT_AND_ERODE: Assert.True(height == 1f && _terrain.GetSampleStatus(4, 4, DeformableTerrain.SampleStatus.NeedsErosionCheck)); break;
                // 81 samples × 0.25 square units × 2 = 40.5, plus the 0.125 of one merged
                // particle.
                case Action.MERGE_PARTICLE: Assert.Equal(40.5f + 0.125f, TerrainScene.Volume(_terrain, true), 4); break;
                case Action.CUT: Assert.Contains(Logs, l => l.message == "Created particles after cut on sample 4,4 : 2"); break;
                // Cutting every sample gives more than one particle per sample, so the logged
                // count must exceed 81.
                case Action.CUT_ALL: Assert.Contains(Logs, l => l.message == "Created particles after cut: " + emitter.ActiveParticles && emitter.ActiveParticles > 81); break;
                // Sample (4, 4) sits at x = z = 2, and its lowest free spot is the surface at 2
                // plus 0.25.
                case Action.MOVE_FAKE_PARTICLE_TO_LOWEST_POSITION_ON_SAMPLE: Assert.Equal(new Vector3(2, 2.25f, 2), _debug.fakeParticleTransform.position); break;
                case Action.CREATE_DOUBLE_MESH_OBJECT:
                    // With doubleMeshOffset 0.1, each inner sample line becomes two vertices 0.05
                    // either side of it. A row of 9 samples therefore gives 2 ends + 7 × 2 = 16
                    // vertices (0, 0.45, 0.55 … 4), and the grid 16 × 16 = 256.
                    Vector3[] doubleMesh = GameObject.Find("DoubleMeshObject_DEBUG_DELETE_ME").GetComponent<MeshFilter>().mesh.vertices;
                    Assert.Equal(256, doubleMesh.Length);
                    Assert.Equal(new[] { 0f, 0.45f, 0.55f, 4f }, new[] { 0, 1, 2, 15 }.Select(i => (float)System.Math.Round(doubleMesh[i].x, 4)));
                    break;
                case Action.RUN_UNIT_TESTS: Assert.Contains(Logs, l => l.message == "Testing FindMinParticleHeightWithNoCollision"); break;
            }
            Assert.Equal(0, Count(LogType.Error));
        }

        [Fact]
        public void ArrowsSelectSamplesWithinTheGridAndTheTotalVolumeIsPrinted()
        {
            Load(Action.SET_HEIGHT);
            // X starts out of range at 20 and must end clamped to the last sample, 8.
            _debug.CurrentSampleX = 20;
            _debug.SelectSampleWithArrows = true;
            _debug.PrintTerrainTotalVolume = true;

            Input.SetKey(KeyCode.Space, true);
            Input.SetKey(KeyCode.UpArrow, true);
            EngineLoop.RunFrames(60);

            // Holding UpArrow for 60 frames walks Z from 4 to the edge and stops it at 8.
            Assert.Equal(new[] { 8, 8 }, new[] { _debug.CurrentSampleX, _debug.CurrentSampleZ });
            // The height lands at (8, 4), so the action ran with X already clamped and Z not yet
            // moved.
            Assert.Equal(1f, _terrain.GetHeight(8, 4, false), 5);
            // One sample lowered from 2 to 1 takes 0.25 × 1 off 40.5, printed as 40.25.
            Assert.Contains(Logs, l => l.message == "40.25");
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void AParticleCounterComplainsWhenItsColliderIsNotATrigger(bool trigger, int errors)
        {
            BoxCollider box = TerrainScene.CreateBox("Counter", Vector3.zero, Vector3.one);
            box.isTrigger = trigger;
            box.gameObject.AddComponent<ObiParticleCounter>();

            TerrainScene.Load();

            // A trigger collider logs nothing, while a solid one logs exactly one error.
            Assert.Equal(errors, Count(LogType.Error));
        }
    }
}
