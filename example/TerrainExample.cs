/*
 * Builds a deformable-terrain scene and activates it. A box's motion is then scripted over 160
 * frames, and the terrain's heights, a soil total and the emitter's particle count are printed at
 * chosen frames. The manager object gets Manager and FakeService, and its ObiEmitter is passed to
 * Print. The terrain is a 9×9 grid of 0.5 samples with every position override at y 2, and the box
 * starts at (2, 3, 2). Print multiplies each height by the sample area the terrain reports.
 */
using System;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The deformable-terrain scene: a solver with its emitter, FakeService, one terrain 2 units
    /// high and one modifier box that is pushed into the ground and taken away again.
    /// </summary>
    public static class TerrainExample
    {
        public static void Run()
        {
            EngineLoop.ClearScene();

            var managerObject = new GameObject("Deformable Terrains");
            managerObject.SetActive(false);
            managerObject.AddComponent<Manager>();
            // The emitter is fetched right after Manager is added. If Manager does not bring one,
            // GetComponent returns null and the next line throws.
            var emitter = managerObject.GetComponent<ObiEmitter>();
            emitter.EmitterMaterial = ScriptableObject.CreateInstance<ObiEmitterMaterial>();
            managerObject.AddComponent<FakeService>();

            var terrainObject = new GameObject("Terrain");
            terrainObject.SetActive(false);
            var wrapper = terrainObject.AddComponent<CustomTerrainWrapper>();
            wrapper.numSamplesX = wrapper.numSamplesZ = 9;
            wrapper.sampleSizeX = wrapper.sampleSizeZ = 0.5f;
            wrapper.maxSizeY = 10;
            for (int x = 0; x < 9; x++)
                for (int z = 0; z < 9; z++)
                    wrapper.positionOverrides.Add(new Vector3(x, 2, z));
            // The TerrainCollider is read the same way, right after CustomTerrainWrapper is added.
            terrainObject.GetComponent<TerrainCollider>().terrainData = new TerrainData();
            var terrain = terrainObject.AddComponent<DeformableTerrain>();

            var boxObject = new GameObject("Bucket");
            boxObject.SetActive(false);
            // A default BoxCollider is 1 unit tall, so at y 3 its bottom is at 2.5, which is 0.5
            // above the height-2 surface named in the first print.
            boxObject.transform.position = new Vector3(2, 3, 2);
            boxObject.AddComponent<BoxCollider>();
            boxObject.AddComponent<TerrainModifier>();

            managerObject.SetActive(true);
            terrainObject.SetActive(true);
            boxObject.SetActive(true);
            EngineLoop.RunFrame();

            Console.WriteLine($"Terrain {terrain.Id}: {terrain.NumSamplesX}x{terrain.NumSamplesZ} samples of {terrain.SampleSizeX}, particles of radius {terrain.ParticleRadius}");
            Print(0, "box resting 0.5 above the ground", terrain, emitter);

            // Frames 1 to 3 each lower the box 0.25 before the frame runs, so the printed bottom
            // goes 2.25, 2.00, then 1.75, which is 0.25 into the surface. Frame 10 lifts it to y
            // 10, clear of the terrain. Later prints at frames 11, 12, 15, 30, 90 and 160 are
            // labelled by frame and by whether the emitter still has active particles.
            for (int frame = 1; frame <= 160; frame++)
            {
                if (frame <= 3)
                    boxObject.transform.position += new Vector3(0, -0.25f, 0);
                if (frame == 10)
                    boxObject.transform.position = new Vector3(2, 10, 2);
                EngineLoop.RunFrame();

                if (frame <= 3)
                    Print(frame, $"box pushed down to {boxObject.transform.position.y - 0.5f:0.00}", terrain, emitter);
                else if (frame == 10)
                    Print(frame, "box taken away", terrain, emitter);
                else if (frame == 11 || frame == 12 || frame == 15 || frame == 30 || frame == 90 || frame == 160)
                    Print(frame, frame < 30 ? "particles merging back" : emitter.ActiveParticles > 0 ? "merged particles shrinking" : "merged particles gone", terrain, emitter);
            }
        }

        /// <summary>
        /// The soil total adds height × SampleSizeX × SampleSizeZ over every sample. If all 81
        /// samples read 2, the total is 81 × 2 × 0.25 = 40.5. Heights are shown at (4, 4), (3, 4)
        /// and (1, 4), with the target height at (4, 4).
        /// </summary>
        static void Print(int frame, string what, DeformableTerrain terrain, ObiEmitter emitter)
        {
            float volume = 0;
            for (int x = 0; x < terrain.NumSamplesX; x++)
                for (int z = 0; z < terrain.NumSamplesZ; z++)
                    volume += terrain.GetHeight(x, z, false) * terrain.SampleSizeX * terrain.SampleSizeZ;
            Console.WriteLine($"frame {frame,3} {what,-34} height (4, 4) {terrain.GetHeight(4, 4, false):0.000}, target {terrain.GetTargetHeight(4, 4, false):0.000}, " +
                $"(3, 4) {terrain.GetHeight(3, 4, false):0.000}, (1, 4) {terrain.GetHeight(1, 4, false):0.000}, soil {volume:0.000}, particles {emitter.ActiveParticles}");
        }
    }
}
