using System;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The deformable-terrain scene: a solver with its emitter, FakeService and one terrain.
    /// </summary>
    public static class TerrainExample
    {
        public static void Run()
        {
            EngineLoop.ClearScene();

            var managerObject = new GameObject("Deformable Terrains");
            managerObject.SetActive(false);
            managerObject.AddComponent<Manager>();
            managerObject.GetComponent<ObiEmitter>().EmitterMaterial = ScriptableObject.CreateInstance<ObiEmitterMaterial>();
            managerObject.AddComponent<FakeService>();

            var terrainObject = new GameObject("Terrain");
            terrainObject.SetActive(false);
            var wrapper = terrainObject.AddComponent<CustomTerrainWrapper>();
            wrapper.numSamplesX = wrapper.numSamplesZ = 9;
            wrapper.sampleSizeX = wrapper.sampleSizeZ = 0.5f;
            wrapper.maxSizeY = 10;
            terrainObject.GetComponent<TerrainCollider>().terrainData = new TerrainData();
            var terrain = terrainObject.AddComponent<DeformableTerrain>();

            managerObject.SetActive(true);
            terrainObject.SetActive(true);
            EngineLoop.RunFrame();

            terrain.SetHeight(4, 4, 2f, false);
            Console.WriteLine($"Terrain {terrain.Id}: {terrain.NumSamplesX}x{terrain.NumSamplesZ} samples, height at (4, 4): {terrain.GetHeight(4, 4, false)}");
        }
    }
}
