using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;

namespace TellaDor.Tests.DeformableTerrains
{
    /// <summary>
    /// Builds a deformable-terrain scene as Unity loads one: objects built inactive with their
    /// components and settings, then activated in order.
    /// </summary>
    public static class TerrainScene
    {
        public static Manager CreateManager(int capacity = 1000)
        {
            var go = new GameObject("Deformable Terrains");
            go.SetActive(false);
            var manager = go.AddComponent<Manager>();
            var emitter = go.GetComponent<ObiEmitter>();
            emitter.capacity = capacity;
            emitter.EmitterMaterial = ScriptableObject.CreateInstance<ObiEmitterMaterial>();
            go.AddComponent<FakeService>();
            return manager;
        }

        public static DeformableTerrain CreateCustomTerrain(string name, Vector3 position, int samples = 9, float sampleSize = 0.5f, float maxHeight = 10f)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            var wrapper = go.AddComponent<CustomTerrainWrapper>();
            wrapper.numSamplesX = samples;
            wrapper.numSamplesZ = samples;
            wrapper.sampleSizeX = sampleSize;
            wrapper.sampleSizeZ = sampleSize;
            wrapper.maxSizeY = maxHeight;
            go.GetComponent<TerrainCollider>().terrainData = new TerrainData();
            return go.AddComponent<DeformableTerrain>();
        }

        /// <summary>
        /// Activates every object built so far, then plays the first frame so Start runs.
        /// </summary>
        public static void Load()
        {
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>(true))
                go.SetActive(true);
            EngineLoop.RunFrame();
        }
    }
}
