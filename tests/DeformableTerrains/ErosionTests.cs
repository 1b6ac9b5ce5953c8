/*
 * Raises one sample of a flat terrain above its neighbours and expects it to stay unchanged for 90
 * frames. After that, soil must slide down from a peak steeper than the threshold but not from a
 * gentler one. The total volume must be kept either way.
 */
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class ErosionTests : SceneTest
    {
        /// <summary>
        /// A peak over neighbours 2 units high, 0.5 apart: 1 unit is 63 degrees, 0.4 is 39.
        /// </summary>
        [Theory]
        [InlineData(3f, true)]
        [InlineData(2.4f, false)]
        public void SamplesSteeperThanTheThresholdSpreadSoilDownhillAfterTheWaitTime(float peak, bool erodes)
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            TerrainScene.Load();
            terrain.SetHeight(4, 4, peak, false);
            // The reset target equals the new height, so interpolation does not pull the peak back
            // to 2.
            terrain.ResetTargetHeight(4, 4);
            float volume = TerrainScene.Volume(terrain);

            EngineLoop.RunFrames(90);
            Assert.Equal(peak, terrain.GetHeight(4, 4, false));
            EngineLoop.RunFrames(60);

            Assert.Equal(erodes, terrain.GetHeight(4, 4, false) < peak - 0.5f);
            Assert.Equal(erodes, terrain.GetHeight(3, 4, false) > 2.1f && terrain.GetHeight(3, 3, false) > 2.05f);
            // A sample two steps away stays at 2, so the spread reaches only adjacent samples.
            Assert.Equal(2f, terrain.GetHeight(2, 4, false));
            Assert.Equal(volume, TerrainScene.Volume(terrain), 4);
        }
    }
}
