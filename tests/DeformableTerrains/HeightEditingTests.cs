/*
 * Exercises the height API of a 9×9 terrain: immediate and offset writes with their clamping and
 * return values, and target heights reached by interpolation. It also covers cutting and particle
 * columns, growth stopped by colliders, and out-of-range sample indices being ignored, clamped or
 * rejected.
 */
using System;
using System.Collections.Generic;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class HeightEditingTests : SceneTest
    {
        [Fact]
        public void HeightsAreSetAtOnceOrTowardsTargetsAndReportedInOneBatchPerFrame()
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            var batches = new List<int[]>();
            terrain.OnTerrainModified += data => batches.Add(data.modifiedSamples.ToArray());
            TerrainScene.Load();

            // Without false, values are fractions of the 10-unit maximum: 0.5 is 5 units, 12
            // clamps to 10, and an offset of -3 from 2 stops at 0, so -2 is returned.
            Assert.Equal(0.5f, terrain.SetHeight(3, 0, 0.5f));
            Assert.Equal(10f, terrain.SetHeight(2, 0, 12f, false));
            Assert.Equal(-2f, terrain.SetHeightOffset(1, 0, -3f, false), 5);
            Assert.Equal(0.1f, terrain.SetHeightOffset(3, 0, 0.1f), 5);
            Assert.Equal(0f, terrain.SetHeightOffset(3, 0, 0f));
            EngineLoop.RunFrames(2);
            // All writes of the frame, the zero offset included, arrive as one batch of samples 1,
            // 2 and 3; 0.5 × 10 + 0.1 × 10 = 6.
            Assert.Equal(new[] { new[] { 1, 2, 3 } }, batches);
            Assert.Equal(6f, terrain.GetHeight(3, 0, false), 5);

            terrain.SetTargetHeight(4, 4, 0.3f);
            Assert.Equal(0.5f, terrain.SetTargetHeightOffset(4, 4, 0.5f, false), 5);
            // The target is 3 + 0.5 = 3.5, and adding a full 10 clamps at 10, so the applied
            // offset is 6.5, or 0.65 of the maximum.
            Assert.Equal(0.65f, terrain.SetTargetHeightOffset(4, 4, 1f), 5);
            EngineLoop.RunFrame();
            // interpolationSpeed 0.2 of the maximum height per second.
            Assert.Equal(2.04f, terrain.GetHeight(4, 4, false), 4);
            EngineLoop.RunFrames(4);
            terrain.ResetTargetHeight(4, 4);
            EngineLoop.RunFrames(5);
            // Five steps of 0.04 give 2.2, and after the reset the target equals that height, so
            // five more steps leave it there.
            Assert.Equal(2.2f, terrain.GetHeight(4, 4, false), 4);
            Assert.Equal(2.2f, terrain.GetTargetHeight(4, 4, false), 4);
            terrain.SetTargetHeight(4, 4, 30f, false);
            // From 2.2 at 0.04 a step, 10 takes about 195 steps, so 240 reach the clamped maximum.
            EngineLoop.RunFrames(240);
            Assert.Equal(10f, terrain.GetHeight(4, 4, false), 4);

            // One unit cut from a flat corner is one column of two particles, emitted at the next step.
            Assert.Equal(2, terrain.Cut(8, 8, 1f, false));
            // The sample is already at 1 after the first cut, so cutting down to 1.5 finds nothing
            // above it.
            Assert.Equal(0, terrain.Cut(8, 8, 1.5f, false));
            terrain.CreateParticleColumn(0, 8, 0.5f, false);
            Assert.Equal(0, manager.GetComponent<ObiEmitter>().ActiveParticles);
            EngineLoop.RunFrame();
            // A 0.5-high column over one 0.25 square-unit sample is one particle of 0.125, added
            // to the two from the cut.
            Assert.Equal(3, manager.GetComponent<ObiEmitter>().ActiveParticles);
            Assert.True(terrain.CutAll(0) > 0);
            Assert.Equal(0f, TerrainScene.Volume(terrain));
            Assert.Equal(0f, TerrainScene.Volume(terrain, true));
        }

        [Theory]
        [InlineData(true, 8, 2.499f)]
        [InlineData(true, 9, 3f)]
        [InlineData(false, 8, 3f)]
        public void GrowthUnderAModifierStopsAtAColliderOnTheStoppingLayers(bool modifier, int stoppingLayer, float height)
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            // Only layer 8, the obstacle's, stops growth, and growth then halts just under the
            // box's bottom face at 2.5.
            terrain.growStoppingLayers = 1 << stoppingLayer;
            BoxCollider obstacle = TerrainScene.CreateBox("Obstacle", new Vector3(2, 3f, 2), Vector3.one);
            obstacle.gameObject.layer = 8;
            if (modifier)
                obstacle.gameObject.AddComponent<TerrainModifier>();
            TerrainScene.Load();

            terrain.SetHeightOffset(4, 4, 1f, false);

            Assert.Equal(height, terrain.GetHeight(4, 4, false), 4);
        }

        [Fact]
        public void SamplesOutOfRangeAreIgnoredOrRejected()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero);
            TerrainScene.Load();

            Assert.Equal(0f, terrain.SetHeight(9, 0, 1f));
            Assert.Equal(0f, terrain.SetHeightOffset(0, -1, 1f));
            terrain.SetSampleStatus(-1, 9, DeformableTerrain.SampleStatus.Modified, true);
            Assert.Throws<ArgumentException>(() => terrain.SetTargetHeight(9, 0, 1f));
            Assert.Throws<ArgumentException>(() => terrain.SetTargetHeightOffset(0, 9, 1f));
            Assert.Throws<ArgumentException>(() => terrain.GetPositionFromSample(-1, 0));
            // Nearest-sample lookups clamp to 0..8, and x = 4.1 lies past the 4-unit edge of 9
            // samples 0.5 apart.
            Assert.Equal(0, terrain.GetNearestSampleX(-3f));
            Assert.Equal(8, terrain.GetNearestSampleZ(30f));
            Assert.False(terrain.IsPositionOverTerrain(4.1f, 2f));
            EngineLoop.RunFrame();
            Assert.Equal(0f, TerrainScene.Volume(terrain));
        }
    }
}
