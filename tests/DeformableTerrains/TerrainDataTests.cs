/*
 * Tests how DeformableTerrain reads, edits and restores terrain data through both wrappers. One is
 * a Unity Terrain: its heightmap is read with its indices swapped, and edits go to a new
 * TerrainData that the collider shares. The other is a custom grid built from position overrides,
 * whose collider follows its samples even when X and Z have different sample sizes or counts.
 * Reset on either wrapper brings back the original heights.
 */
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class TerrainDataTests : SceneTest
    {
        [Fact]
        public void AUnityTerrainIsReadTransposedPushedToItsColliderAndResetToItsOriginalData()
        {
            TerrainScene.CreateManager();
            var go = new GameObject("Unity Terrain");
            go.SetActive(false);
            var original = new TerrainData { heightmapResolution = 9, size = new Vector3(4, 10, 4) };
            var heights = new float[9, 9];
            // Unity heightmaps are indexed [z, x], so this is sample x 2, z 1, which is read back
            // below as GetHeight(2, 1).
            heights[1, 2] = 0.3f;
            original.SetHeights(0, 0, heights);
            var wrapper = go.AddComponent<UnityTerrainWrapper>();
            go.GetComponent<Terrain>().terrainData = original;
            go.GetComponent<TerrainCollider>().terrainData = original;
            var terrain = go.AddComponent<DeformableTerrain>();
            terrain.LODUpdateDelay = 0.1f;
            TerrainScene.Load();

            Assert.Equal(0.3f, terrain.GetHeight(2, 1), 5);
            // A 4 unit side over 9 samples gives 8 gaps of 0.5; the height range is the size's 10.
            Assert.Equal(new Vector3(0.5f, 10f, 0.5f), new Vector3(terrain.SampleSizeX, terrain.MaxSizeY, terrain.SampleSizeZ));
            terrain.SetHeight(3, 1, 0.5f);
            EngineLoop.RunFrames(10);
            TerrainData edited = go.GetComponent<Terrain>().terrainData;
            Assert.NotSame(original, edited);
            Assert.Same(edited, go.GetComponent<TerrainCollider>().terrainData);
            // The normalized 0.5 becomes 0.5 * 10 = 5 units in the edited data.
            Assert.Equal(5f, edited.GetHeight(3, 1), 4);
            Assert.Equal(1f, go.GetComponent<TerrainCollider>().contactOffset);
            // Bounds of the heights follow once the delayed LOD update has run.
            Assert.Equal(5f, edited.bounds.max.y, 4);

            wrapper.Reset();

            Assert.Equal(0f, terrain.GetHeight(3, 1));
            Assert.Equal(0.3f, terrain.GetHeight(2, 1), 5);
            // After Reset the Unity data again reports 0.3 * 10 = 3 units at (2, 1).
            Assert.Equal(3f, go.GetComponent<Terrain>().terrainData.GetHeight(2, 1), 4);
        }

        [Fact]
        public void ACustomTerrainKeepsItsOwnGridWithPositionOverrides()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", new Vector3(10, 1, 0), samples: 5);
            var wrapper = terrain.GetComponent<CustomTerrainWrapper>();
            // Sample (3, 1) already has a zero override from CreateCustomTerrain; this later entry
            // is the one that holds, as the reads below show.
            wrapper.positionOverrides.Add(new Vector3(3, 4f, 1));
            TerrainScene.Load();

            Assert.Equal(0.4f, terrain.GetHeight(3, 1), 5);
            // Plain GetHeight is normalized, 4 / 10; with false and true it is in world units, 4
            // plus the terrain's y of 1.
            Assert.Equal(5f, terrain.GetHeight(3, 1, false, true), 5);
            // Four gaps of 0.5 span 2 units from x 10 and from z 0, and the 10 unit height range
            // starts at y 1, giving the centre (11, 6, 1).
            Assert.Equal(new Bounds(new Vector3(11, 6, 1), new Vector3(2, 10, 2)), terrain.MaximumBounds);
            Assert.Equal(5f, terrain.Bounds.max.y, 4);
            TerrainCollider collider = terrain.GetComponent<TerrainCollider>();
            Assert.Equal(4f, collider.terrainData.GetHeight(3, 1), 4);

            terrain.SetHeight(3, 1, 0.2f);
            EngineLoop.RunFrame();
            // 0.2 of the 10 unit range is 2 units, and with every other sample at 0 the top of the
            // bounds drops to 1 + 2 = 3.
            Assert.Equal(2f, collider.terrainData.GetHeight(3, 1), 4);
            Assert.Equal(3f, terrain.Bounds.max.y, 4);
            wrapper.Reset();
            Assert.Equal(0f, terrain.GetHeight(3, 1));
        }

        [Fact]
        public void ACustomTerrainsColliderLiesUnderItsSamples()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", new Vector3(1, 2, 3), samples: 6, sampleSize: 0.6f, maxHeight: 7f);
            var wrapper = terrain.GetComponent<CustomTerrainWrapper>();
            wrapper.numSamplesZ = 5;
            wrapper.sampleSizeZ = 0.5f;
            wrapper.positionOverrides.Clear();
            wrapper.positionOverrides.Add(new Vector3(4, 3.5f, 2));
            wrapper.positionOverrides.Add(new Vector3(1, 2.1f, 1));
            TerrainScene.Load();

            // Each expected height is the sample's override plus the terrain's y of 2: 3.5 + 2 and
            // 2.1 + 2.
            foreach (var sample in new[] { (x: 4, z: 2, y: 5.5f), (x: 1, z: 1, y: 4.1f) })
            {
                Vector3 position = terrain.GetPositionFromSample(sample.x, sample.z, false, true);
                Assert.True(terrain.Collider.Raycast(new Ray(position + Vector3.up * 20, Vector3.down), out RaycastHit hit, 40));
                Assert.Equal(sample.y, hit.point.y, 3);
            }
        }

        [Fact]
        public void ACustomTerrainLongerAlongZThanXReachesItsCollider()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, samples: 10, maxHeight: 4f);
            var wrapper = terrain.GetComponent<CustomTerrainWrapper>();
            wrapper.numSamplesZ = 40;
            wrapper.positionOverrides.Clear();
            wrapper.positionOverrides.Add(new Vector3(3, 2f, 37));
            TerrainScene.Load();

            terrain.SetHeight(3, 38, 0.25f);
            EngineLoop.RunFrame();

            foreach (var sample in new[] { (z: 18.5f, y: 2f), (z: 19f, y: 1f) })
            {
                // At 0.5 spacing, x 1.5 is sample 3. z 18.5 is sample 37, with its override of 2.
                // z 19 is sample 38, at 0.25 of 4 units = 1.
                Assert.True(terrain.Collider.Raycast(new Ray(new Vector3(1.5f, 20, sample.z), Vector3.down), out RaycastHit hit, 40));
                Assert.Equal(sample.y, hit.point.y, 3);
            }
        }
    }
}
