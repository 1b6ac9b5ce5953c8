/*
 * Surrounds a two-particle column with a trigger ParticleDetector and checks, for each setting,
 * the mass it reports and whether it destroys the particles. It also checks that the detector
 * disables itself with a warning when it has nothing to do. A second case checks that registering
 * a plain collider gives it an ObiCollider.
 */
using System.Collections.Generic;
using Obi;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class ParticleDetectorTests : SceneTest
    {
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void ADetectorWeighsOrDestroysTheParticlesInsideIt(bool gatherMass, bool destroy)
        {
            Manager manager = TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, height: 2f);
            terrain.enableMerge = false;
            // The box spans y 1.9..3.1 around sample (4, 4), enclosing the column from the surface
            // at 2 up to 3.
            BoxCollider box = TerrainScene.CreateBox("Detector", new Vector3(2, 2.5f, 2), new Vector3(1, 1.2f, 1));
            box.isTrigger = true;
            var detector = box.gameObject.AddComponent<ParticleDetector>();
            detector.gatherMass = gatherMass;
            detector.destroyParticlesOnContact = destroy;
            var masses = new List<float>();
            detector.OnMassVariation += masses.Add;
            TerrainScene.Load();

            terrain.CreateParticleColumn(4, 4, 1f, false);
            EngineLoop.RunFrames(3);

            // Two particles of radius 0.25 at the emitter material's rest density of 1000.
            float mass = 2 * (4f / 3f) * Mathf.PI * Mathf.Pow(0.25f, 3) * 1000;
            // The mass works out to 2 × 4/3 × π × 0.015625 × 1000 ≈ 130.9; the event first reports
            // 0, then that mass three times.
            Assert.Equal(gatherMass ? new[] { 0, mass, mass, mass } : new float[0], masses.ToArray());
            // Mass reads 0 by the time of the checks, although the event carried the full mass.
            Assert.Equal(0f, detector.Mass);
            Assert.Equal(destroy ? 0 : 2, manager.GetComponent<ObiEmitter>().ActiveParticles);
            Assert.Equal(gatherMass || destroy, detector.enabled);
            Assert.Equal(gatherMass || destroy ? 0 : 1, Count(LogType.Warning));
        }

        [Fact]
        public void ARegisteredParticleColliderGetsAnObiColliderWithTheDefaultMaterial()
        {
            Manager manager = TerrainScene.CreateManager();
            manager._defaultObiCollisionMaterial = ScriptableObject.CreateInstance<ObiCollisionMaterial>();
            BoxCollider bucket = TerrainScene.CreateBox("Bucket", Vector3.zero, Vector3.one);
            TerrainScene.Load();

            manager.RegisterParticleCollider(bucket);

            // The collider gets the very material instance the manager holds, not a copy.
            Assert.Same(manager._defaultObiCollisionMaterial, bucket.GetComponent<ObiCollider>().CollisionMaterial);
        }
    }
}
