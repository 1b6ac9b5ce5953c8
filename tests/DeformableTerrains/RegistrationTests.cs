/*
 * Checks how the Manager takes in terrains and modifiers on load: ids handed out in order through
 * OnTerrainLoaded, and lookups by id, nearness and collision. It also covers what unregistering
 * removes, and the warning or error raised when a terrain differs from the first one.
 */
using System.Collections.Generic;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class RegistrationTests : SceneTest
    {
        [Fact]
        public void FakeServiceRegistersTheTerrainWhoseHeightsCanBeSetAndRead()
        {
            Manager manager = TerrainScene.CreateManager();
            var loaded = new List<int>();
            manager.OnTerrainLoaded += loaded.Add;
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero);

            TerrainScene.Load();
            terrain.SetHeight(2, 3, 4f, false);

            Assert.Equal(new[] { 0 }, loaded);
            Assert.Same(terrain, manager.GetTerrain(0));
            // The default read is a fraction of the 10-unit maximum: 4 / 10 = 0.4.
            Assert.Equal(0.4f, terrain.GetHeight(2, 3), 5);
            Assert.Equal(4f, terrain.GetHeight(2, 3, false), 5);
        }

        [Fact]
        public void TheManagerFindsTerrainsAndModifiersUntilTheyAreUnregistered()
        {
            Manager manager = TerrainScene.CreateManager();
            var loaded = new List<int>();
            var unloaded = new List<int>();
            manager.OnTerrainLoaded += loaded.Add;
            manager.OnTerrainUnloaded += unloaded.Add;
            DeformableTerrain first = TerrainScene.CreateCustomTerrain("First", Vector3.zero, height: 2f);
            DeformableTerrain second = TerrainScene.CreateCustomTerrain("Second", new Vector3(10, 0, 0), height: 2f);
            var modifier = TerrainScene.CreateBox<TerrainModifier>("Box", new Vector3(2, 5, 2), Vector3.one);
            var box = modifier.GetComponent<BoxCollider>();
            TerrainScene.Load();

            Assert.Equal(new[] { 0, 1 }, loaded);
            Assert.Same(second, manager.GetTerrain(1));
            Assert.True(modifier.IsInitialized);
            // One particle of the terrain's diameter (0.5) per 1000 / 0.125 cubic units.
            Assert.Equal(0.008f, manager.GetComponent<ObiEmitter>().EmitterMaterial.resolution, 6);
            Assert.Same(first, manager.GetNearestTerrain(box));
            // The box's bottom at 4.5 is above the first terrain's surface at 2, so nothing
            // collides; at x = 12 it lies inside the second terrain, which starts at x = 10.
            Assert.Null(manager.GetCollidingTerrain(box));
            box.transform.position = new Vector3(12, 2, 2);
            Assert.Same(second, manager.GetCollidingTerrain(box));

            manager.UnregisterTerrain(second);
            manager.UnregisterTerrainModifier(modifier);
            Assert.Equal(new[] { 1 }, unloaded);
            Assert.Null(manager.GetTerrain(1));
            // With the second terrain gone, no terrain counts as nearest to the box at x = 12,
            // though the first is still registered.
            Assert.Null(manager.GetNearestTerrain(box));
            box.transform.position = new Vector3(2, 1.5f, 2);
            EngineLoop.RunFrame();
            // The unregistered modifier no longer cuts, so the first terrain stays at 2 even with
            // the box's bottom at 1.
            Assert.Equal(2f, first.GetHeight(4, 4, false));
        }

        [Theory]
        [InlineData(0.25f, 0, LogType.Warning)]
        [InlineData(0.5f, 8, LogType.Error)]
        public void ATerrainUnlikeTheFirstIsReported(float sampleSize, int layer, LogType reported)
        {
            TerrainScene.CreateManager();
            TerrainScene.CreateCustomTerrain("First", Vector3.zero);
            TerrainScene.CreateCustomTerrain("Second", new Vector3(10, 0, 0), sampleSize: sampleSize).gameObject.layer = layer;

            TerrainScene.Load();

            // A different sample size is logged once as a warning, and a different layer once as
            // an error.
            Assert.Equal(1, Count(reported));
        }
    }
}
