using System.Collections.Generic;
using Obi;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// This class implements the methods to generate terrain particles when something moves or digs
    /// </summary>
    public class ParticleGenerator
    {
        private ObiSolver _obiSolver;
        private DeformableTerrain _terrain;
        private float _particleRadius;
        private float _particleDiameter;
        private ObiEmitter _obiEmitter;
        private ObiEmitterShape _obiEmitterShape;

        public delegate void ParticlesAddedEventHandler(float volume, bool startSmall);

        public ParticleGenerator(ObiSolver solver, DeformableTerrain terrain, ObiEmitter emitter)
        {
            _terrain = terrain;
            _obiEmitter = emitter;
            _obiSolver = solver;
            _particleDiameter = _terrain.ParticleDiameter;
            _particleRadius = _terrain.ParticleRadius;

            _obiEmitterShape = emitter.GetComponent<ObiEmitterShape>();
        }

        /// <summary>
        /// Create a particle column in the selected sample
        /// </summary>
        /// <returns></returns>
        public int CreateParticleColumn(List<Manager.BornParticleData> particleData,  int x, int z, float height, bool normalizedValue=true)
        {

            // Returns 0, and queues nothing, when the solver is disabled or the height is not
            // positive.
            if (!_obiSolver.enabled || height <= 0.0f)
                return 0;
            if (normalizedValue)
                height *= _terrain.MaxSizeY;

            // Particles start one radius below the lowest collision-free particle height, and the
            // column only fills what lies above that.
            float carvedHeight = MeshUtils.FindMinParticleHeightWithNoCollision(_terrain, _particleRadius, x, z, _terrain.NumSamplesX,
                _terrain.NumSamplesZ);
            carvedHeight -= _terrain.ParticleRadius;
            
            float columnHeight = height - carvedHeight;

            if (columnHeight <= 0)
                return 0;

            //calculate particle and particle column properties            
            var particleCount = Mathf.CeilToInt(columnHeight / _particleDiameter);

            //we cannot generate more particles than the capacity of the emitter. Limit volume addition then.
            if (_obiEmitter.ActiveParticles + particleCount >
                _obiEmitter.NumParticles)
            {
                // The count is clamped to the emitter's free capacity. The volume below is then
                // spread over fewer particles.
                particleCount = _obiEmitter.NumParticles - _obiEmitter.ActiveParticles;
            }

            if (particleCount <= 0)
                return 0;

            //determine the resulting height of the column in world space
            Vector3 spawnSpot = _terrain.GetPositionFromSample(x, z, true, true);

            //we position the spawning spot in relation to its height.
            spawnSpot.y += carvedHeight;

            //we bias it in terms of the emitter position, so particles can be spawned in the correct position
            spawnSpot -= _obiEmitter.transform.position;
            
            //determine resulting particle sizes.            
            var volume = _terrain.SampleSizeX * _terrain.SampleSizeZ * height / particleCount;
           
            //emit particles as an iterative column
            for (int i = 0; i < particleCount; ++i)
            {
                Vector3 pos = spawnSpot + new Vector3(0,
                                               i * _particleDiameter + _particleRadius,
                                               0);

                _obiEmitterShape.distribution.Add(new ObiEmitterShape.DistributionPoint( 
                    pos, Vector3.zero, _obiEmitterShape.color));

                // Only the topmost particle is flagged startSmall. Its entry goes in at the same
                // index as its distribution point.
                particleData.Add(new Manager.BornParticleData(volume, (i < particleCount - 1) ? false : true, _terrain.ParticleRadius));
            }

            return particleCount;
        }

        /// <summary>
        /// Create a column of particles in the selected position
        /// </summary>
        public void DebugCreateParticles(ref List<Manager.BornParticleData> particleData, Vector3 pos,
            float nParticles, float volumePerParticle)
        {
            if (!_obiSolver.enabled)
                return;
            
            // nParticles is a float, so a fractional count emits its rounded-up value.
            for (int i = 0; i < nParticles; i++)
            {
                particleData.Add(new Manager.BornParticleData(volumePerParticle,
                    (i < nParticles - 1) ? false: true, _terrain.ParticleRadius));

                Vector3 position = pos + new Vector3(0,
                                               i * _terrain.ParticleDiameter + _particleRadius,
                                               0);

                _obiEmitterShape.distribution.Add(new ObiEmitterShape.DistributionPoint( 
                    position, Vector3.zero, _obiEmitterShape.color));
            }
        }

    }//class
}
