/*
 * Checks the terrain's render mesh, which TerrainScene.MeshVertices reads out. The mesh has one
 * vertex per sample, laid out row by row along Z, and heights set through SetHeight appear in it.
 * Past the 16-bit vertex limit, whole rows are dropped. A particle resting on the surface raises a
 * visual bump that leaves the stored heights alone and goes once the particle is lifted.
 */
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class RendererTests : SceneTest
    {
        [Fact]
        public void TheMeshIsBuiltFromTheHeightsFollowsThemAndRisesUnderParticlesNearTheSurface()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", new Vector3(5, 1, 0), height: 2f);
            terrain.enableMerge = false;
            TerrainScene.Load();

            // 9 by 9 samples give 81 vertices in the terrain's local space: the last one, sample
            // (8, 8), sits at 8 * 0.5 = 4 on both axes and at height 2, without the (5, 1, 0)
            // position added.
            Vector3[] vertices = TerrainScene.MeshVertices(terrain);
            Assert.Equal(81, vertices.Length);
            Assert.Equal(new Vector3(4f, 2f, 4f), vertices[80]);

            terrain.SetHeight(1, 2, 3f, false);
            EngineLoop.RunFrames(2);
            // Vertices run X-fastest, so index 2 * 9 + 1 is sample x 1, z 2, now at (1 * 0.5, 3, 2
            // * 0.5).
            Assert.Equal(new Vector3(0.5f, 3f, 1f), TerrainScene.MeshVertices(terrain)[2 * 9 + 1]);

            // A particle of 0.125 resting on sample (6, 6) adds 0.5 units, blurred: 0.15 of it there.
            terrain.CreateParticleColumn(6, 6, 0.5f, false);
            EngineLoop.RunFrame();
            Assert.Equal(2.075f, TerrainScene.MeshVertices(terrain)[6 * 9 + 6].y, 3);
            // The bump lives only in the mesh: the sample's stored height stays at 2.
            Assert.Equal(2f, terrain.GetHeight(6, 6, false));
        }

        [Fact]
        public void AMeshPastTheSixteenBitLimitKeepsTheRowsThatFit()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, samples: 257, height: 2f);
            TerrainScene.Load();

            terrain.SetHeight(3, 200, 3f, false);
            EngineLoop.RunFrames(2);

            Vector3[] vertices = TerrainScene.MeshVertices(terrain);
            // 257 by 257 vertices pass 65535, so only 254 full rows of 257 (65278 vertices)
            // remain; row 200 is among them.
            Assert.Equal(254 * 257, vertices.Length);
            Assert.Equal(new Vector3(1.5f, 3f, 100f), vertices[200 * 257 + 3]);
        }

        [Fact]
        public void TheBumpUnderAParticleGoesOnceItIsBeyondTheVisualMergeDistanceOrOutOfContact()
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            terrain.enableMerge = false;
            TerrainScene.Load();
            terrain.CreateParticleColumn(4, 4, 0.5f, false);
            EngineLoop.RunFrame();
            ObiSolver solver = manager.GetComponent<ObiSolver>();
            int particle = manager.GetComponent<ObiEmitter>().particleIndices[0];
            Vector4 resting = solver.positions[particle];

            foreach (float lift in new[] { 0.6f, 2f })
            {
                // Each pass first puts the particle back at rest, so the bump is present before
                // the lift is checked.
                solver.positions[particle] = resting;
                EngineLoop.RunFrame();
                Assert.Equal(2.075f, TerrainScene.MeshVertices(terrain)[4 * 9 + 4].y, 3);
                solver.positions[particle] = (Vector3)resting + Vector3.up * lift;
                EngineLoop.RunFrame();
                Assert.Equal(2f, TerrainScene.MeshVertices(terrain)[4 * 9 + 4].y, 3);
            }
        }
    }
}
