/*
 * Builds one flat terrain 2 units high with a TerrainModifier box over its middle and loads the
 * scene. It then checks every sample of the 9×9 grid for its height and its UnderModifier mark.
 * Last, it checks the emitted particles for count, position and total volume against the depth
 * that was cut.
 */
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class CuttingTests : SceneTest
    {
        /// <summary>
        /// A unit box over samples 3..5 of a terrain 2 units high: pushed 1 unit in, disabled,
        /// hovering within maxActiveDistance, out of reach.
        /// </summary>
        [Theory]
        [InlineData(1.5f, false, 1f, true, 13)]
        [InlineData(1.5f, true, 2f, true, 0)]
        [InlineData(3f, false, 2f, true, 0)]
        [InlineData(5f, false, 2f, false, 0)]
        public void ABoxPushedIntoTheTerrainCutsTheSamplesUnderItIntoParticleColumns(float boxY, bool disableCut, float cutHeight, bool marked, int particles)
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            TerrainScene.CreateBox<TerrainModifier>("Box", new Vector3(2, boxY, 2), Vector3.one).disableCut = disableCut;

            TerrainScene.Load();

            for (int x = 0; x < 9; x++)
            {
                for (int z = 0; z < 9; z++)
                {
                    // With samples 0.5 apart, the box centred at x = z = 2 spans 1.5..2.5, which
                    // covers samples 3..5; the mark reaches two samples further, 1..7.
                    bool underBox = x >= 3 && x <= 5 && z >= 3 && z <= 5;
                    bool nearBox = x >= 1 && x <= 7 && z >= 1 && z <= 7;
                    Assert.Equal(underBox ? cutHeight : 2f, terrain.GetHeight(x, z, false), 4);
                    Assert.Equal(marked && nearBox, terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.UnderModifier));
                }
            }
            ObiEmitter emitter = manager.GetComponent<ObiEmitter>();
            ObiSolver solver = manager.GetComponent<ObiSolver>();
            Assert.Equal(particles, emitter.ActiveParticles);
            float volume = 0;
            for (int i = 0; i < emitter.ActiveParticles; i++)
            {
                int particle = emitter.particleIndices[i];
                volume += manager.GetParticleVolume(emitter, particle);
                Vector3 position = solver.positions[particle];
                // Particles stay over the box footprint and between the cut floor at 1 and the old
                // surface at 2, give or take 0.25.
                Assert.InRange(position.x, 1.5f, 2.5f);
                Assert.InRange(position.z, 1.5f, 2.5f);
                Assert.InRange(position.y, 1.25f, 2.25f);
            }
            // Each cut sample gives 0.25 square units times its depth: for boxY 1.5 that is 9 ×
            // 0.25 × 1 = 2.25, and the uncut rows expect 0.
            Assert.Equal(9 * 0.25f * (2f - cutHeight), volume, 4);
        }
    }
}
