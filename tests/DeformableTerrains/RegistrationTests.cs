using System.Collections.Generic;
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
            Assert.Equal(0.4f, terrain.GetHeight(2, 3), 5);
            Assert.Equal(4f, terrain.GetHeight(2, 3, false), 5);
        }
    }
}
