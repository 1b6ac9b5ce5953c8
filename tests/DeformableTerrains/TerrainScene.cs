/*
 * Static helpers that assemble deformable-terrain test scenes. Each Create method builds an
 * inactive object and sets up its components. Load then activates all objects and runs one frame,
 * and Volume and MeshVertices read results back out.
 */
using System.Reflection;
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
            // The emitter is read from the object right after Manager is added, and its capacity
            // and material are set while the object is still inactive.
            emitter.capacity = capacity;
            emitter.EmitterMaterial = ScriptableObject.CreateInstance<ObiEmitterMaterial>();
            go.AddComponent<FakeService>();
            return manager;
        }

        public static DeformableTerrain CreateCustomTerrain(string name, Vector3 position, int samples = 9, float sampleSize = 0.5f, float maxHeight = 10f, float height = 0f)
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
            // One override per sample, all at the same height, so a new terrain starts flat; tests
            // may clear or add to this list before Load.
            for (int x = 0; x < samples; x++)
                for (int z = 0; z < samples; z++)
                    wrapper.positionOverrides.Add(new Vector3(x, height, z));
            // The collider gets its own empty TerrainData, and DeformableTerrain is added last,
            // once the wrapper and the collider are set.
            go.GetComponent<TerrainCollider>().terrainData = new TerrainData();
            return go.AddComponent<DeformableTerrain>();
        }

        public static BoxCollider CreateBox(string name, Vector3 position, Vector3 size)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        public static T CreateBox<T>(string name, Vector3 position, Vector3 size) where T : Component
        {
            return CreateBox(name, position, size).gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Soil held by the terrain in world units: heights times the sample area.
        /// </summary>
        public static float Volume(DeformableTerrain terrain, bool target = false)
        {
            float volume = 0;
            for (int x = 0; x < terrain.NumSamplesX; x++)
                for (int z = 0; z < terrain.NumSamplesZ; z++)
                    volume += (target ? terrain.GetTargetHeight(x, z, false) : terrain.GetHeight(x, z, false)) * terrain.SampleSizeX * terrain.SampleSizeZ;
            return volume;
        }

        public static Vector3[] MeshVertices(DeformableTerrain terrain)
        {
            // The mesh is private to TerrainRenderer, so it is fetched by reflection;
            // Mesh.vertices hands back a copy, so callers cannot change the mesh through it.
            FieldInfo mesh = typeof(TerrainRenderer).GetField("_mesh", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((Mesh)mesh.GetValue(terrain.GetComponent<TerrainRenderer>())).vertices;
        }

        /// <summary>
        /// Activates every object built so far, then plays the first frame so Start runs.
        /// </summary>
        public static void Load()
        {
            // Passing true includes inactive objects, which covers every object the Create helpers
            // build.
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>(true))
                go.SetActive(true);
            EngineLoop.RunFrame();
        }
    }
}
