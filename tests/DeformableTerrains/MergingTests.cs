using System.Collections.Generic;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class MergingTests : SceneTest
    {
        /// <summary>
        /// Merged at once or through the target heights: 0.15 of 0.5 units on the sample under it,
        /// of which interpolation gives 0.04 a step.
        /// </summary>
        [Theory]
        [InlineData(false, true, 2.04f)]
        [InlineData(false, false, 2.075f)]
        [InlineData(true, true, 2f)]
        public void ARestingParticleAwayFromModifiersMergesIntoTheTerrainThenShrinksAndDies(bool underModifier, bool interpolate, float firstHeight)
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            terrain.interpolateMerge = interpolate;
            if (underModifier)
                TerrainScene.CreateBox<TerrainModifier>("Box", new Vector3(2, 3.5f, 2), Vector3.one);
            var merged = new List<int>();
            terrain.OnParticleMerged += (id, emitter) => merged.Add(id);
            TerrainScene.Load();
            ObiEmitter emitter = manager.GetComponent<ObiEmitter>();
            float volume = TerrainScene.Volume(terrain);

            // Two particles of 0.125: the lower one rests on the surface, the upper one on it.
            terrain.CreateParticleColumn(4, 4, 1f, false);
            EngineLoop.RunFrame();
            Assert.Equal(firstHeight, terrain.GetHeight(4, 4, false), 3);
            EngineLoop.RunFrames(59);

            Assert.Equal(underModifier ? new int[0] : new[] { 0 }, merged);
            Assert.Equal(underModifier ? volume : volume + 0.125f, TerrainScene.Volume(terrain), 4);
            Assert.True(terrain.GetHeight(4, 4, false) >= (underModifier ? 2f : 2.07f));
            Assert.Equal(2, emitter.ActiveParticles);
            EngineLoop.RunFrames(80);
            Assert.Equal(underModifier ? 2 : 1, emitter.ActiveParticles);

            // The killed particle's slot is handed out again with the new particle's data.
            terrain.CreateParticleColumn(0, 0, 0.5f, false);
            EngineLoop.RunFrame();
            int last = emitter.particleIndices[emitter.ActiveParticles - 1];
            Assert.Equal(0.125f, manager.GetParticleVolume(emitter, last), 5);
        }

        [Fact]
        public void SoilCutUnderABoxMergesBackOnceTheBoxIsTakenAway()
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            var box = TerrainScene.CreateBox<TerrainModifier>("Box", new Vector3(2, 2.25f, 2), Vector3.one);
            TerrainScene.Load();
            // A cut of 0.25 leaves one particle per sample, resting on the slopes around it.
            Assert.Equal(40.5f - 9 * 0.25f * 0.25f, TerrainScene.Volume(terrain), 4);

            box.transform.position = new Vector3(2, 10, 2);
            EngineLoop.RunFrames(160);

            Assert.Equal(40.5f, TerrainScene.Volume(terrain), 3);
            Assert.Equal(0, manager.GetComponent<ObiEmitter>().ActiveParticles);
        }

        [Fact]
        public void AParticleRestingBetweenSamplesMergesItsWholeVolume()
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, samples: 52, sampleSize: 0.25f, height: 2f);
            terrain.enableMerge = false;
            TerrainScene.Load();
            float volume = TerrainScene.Volume(terrain, true);
            terrain.CreateParticleColumn(9, 49, 0.25f, false);
            EngineLoop.RunFrame();

            int particle = manager.GetComponent<ObiEmitter>().particleIndices[0];
            manager.GetComponent<ObiSolver>().positions[particle] = new Vector4(2.3f, 2.125f, 12.2f, 0);
            terrain.enableMerge = true;
            EngineLoop.RunFrame();

            Assert.Equal(0.015625f, TerrainScene.Volume(terrain, true) - volume, 6);
        }

        /// <summary>
        /// The lower particle of a column on the edge of the higher of two adjoining terrains also
        /// touches the lower terrain, whose contact comes first; it merges into the higher one, whose
        /// edge sample keeps 0.087 of its 0.125 units as the rest of the blur falls off the grid.
        /// The upper particle keeps touching the higher terrain after terrains are unregistered.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void AParticleTouchingTwoTerrainsMergesIntoTheNearestOneAndUnregisteredTerrainsAreLeftOut(int unregistered)
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain lower = TerrainScene.CreateCustomTerrain("Lower", Vector3.zero, height: 0.6f);
            DeformableTerrain higher = TerrainScene.CreateCustomTerrain("Higher", new Vector3(4, 0, 0), height: 1.5f);
            TerrainScene.Load();
            float lowerVolume = TerrainScene.Volume(lower);
            float higherVolume = TerrainScene.Volume(higher);

            higher.CreateParticleColumn(0, 4, 1f, false);
            EngineLoop.RunFrame();
            if (unregistered > 0)
                manager.UnregisterTerrain(higher);
            if (unregistered > 1)
                manager.UnregisterTerrain(lower);
            EngineLoop.RunFrames(60);

            Assert.Equal(lowerVolume, TerrainScene.Volume(lower), 4);
            Assert.Equal(higherVolume + 0.087f, TerrainScene.Volume(higher), 3);
        }
    }
}
