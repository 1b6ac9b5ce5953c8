using System;
using UnityEngine;
using Obi;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Class that implements the method to merge particles into the terrain
    /// </summary>
    public partial class ParticleMerger
    {
        public delegate void ParticleMergedEventHandler(int id);
        public event ParticleMergedEventHandler OnParticleMerged;

        //references
        private DeformableTerrain _terrain;

        //cached variables
        int _numSamplesX;
        int _numSamplesZ;
        float _sampleSizeX;
        float _sampleSizeZ;
        private float _particleDiameter;
        private float _particleRadius;
        private float _mergeThreshold;

        //blurring and mass distribution variable
        float[,] _gaussianKernel;
        int _kernelSize;
        private Action<int, int, float> mergeAction;
        
        public ParticleMerger(DeformableTerrain terrain, float mergeThreshold)
        {
            _terrain = terrain;
            _mergeThreshold = mergeThreshold;
            mergeAction = ApplyBlurredValue;
            _numSamplesX = terrain.NumSamplesX;
            _numSamplesZ = terrain.NumSamplesZ;
            _sampleSizeX = terrain.SampleSizeX;
            _sampleSizeZ = terrain.SampleSizeZ;
            _particleDiameter = terrain.ParticleDiameter;
            _particleRadius = terrain.ParticleRadius;
            // The position is cached once, so merges use where the terrain was when this merger
            // was built.
            _terrainPosition = _terrain.transform.position;

            //we need it blurred, much computation for small arrays
            _gaussianKernel = MathUtils.CreateGaussianKernel(5);
            _kernelSize = _gaussianKernel.GetLength(0);
        }

        /// <summary>
        /// This method is called by the Deformable Terrain Manager, to notify this class it must recover particles on this terrain
        /// </summary>
        public void NotifyParticlesImpact(Manager manager, ObiSolver obiSolver, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            //now we need to send all particles from the same terrain at the same time.
            //this makes all these simulations run once per terrain, instead of one per contact.
            for (int i = start; i <= end; ++i) //the elimination method returns indices to all the particles in a terrain in array c
            {                
                Manager.ContactData contact = contactData[contactIndices[i]];
                // Only contacts from 0.005 outside the surface down to one radius inside are
                // merged. For a radius of 0.05 that is the range [-0.05, 0.005].
                if (contact.distance > 0.005 || contact.distance < -_particleRadius) //if the contact is very outside the terrain, we dont want to grab particles yet
                    continue;

                //also filter out particles not at rest.
                int particle = contactIndices[i];
                Vector3 velocity = obiSolver.velocities[particle];

                //if the particle isn't at rest, do not grab it yet.
                if (Vector3.Dot(velocity, velocity) >= _mergeThreshold)
                    continue;
                int actorIndex = obiSolver.particleToActor[particle].indexInActor;

                MergeParticle(obiSolver, particle, actorIndex, contact.volume);
            }                
        }

        /// <summary>
        /// Debug method. Merges the indicated particle
        /// </summary>
        public void MergeParticleTest(int xSample, int zSample, float xPos, float zPos)
        {            
            // The particle diameter stands in for the merged height.
            MathUtils.ApplyBlurredValueToGrid(_particleDiameter, _numSamplesX, _numSamplesZ, _gaussianKernel, _kernelSize,
                                    mergeAction, xSample, zSample, xPos, zPos);
        }

        private void MergeParticle(ObiSolver obiSolver, int solverIndex, int actorIndex, float volume)
        {            
            Vector3 pos = obiSolver.positions[solverIndex];
            //find out what sample this particle corresponds to most
            int xSample = _terrain.GetNearestSampleX(pos.x);
            int zSample = _terrain.GetNearestSampleZ(pos.z);
            //if the sample is about to be modified by a collider, skip merging this particle. It will be erased by it.
            if(_terrain.GetSampleStatus(xSample, zSample, DeformableTerrain.SampleStatus.UnderModifier))
                return;

            //translate terrain coordinates to object space
            pos -= _terrainPosition;                       
            // This is the particle's offset from its nearest sample, in sample units. It is passed
            // to the blur so the spread can follow the particle's position.
            var xPos = (pos.x / _sampleSizeX) - xSample;
            var zPos = (pos.z / _sampleSizeZ) - zSample;            

            //calculate the height caused
            var aggregatedHeight = volume / (_sampleSizeX * _sampleSizeZ);

            //notify that a particle has been merged, so the emitter can delete it later when necessary            
            OnParticleMerged?.Invoke(actorIndex);
            
            MathUtils.ApplyBlurredValueToGrid(aggregatedHeight, _numSamplesX, _numSamplesZ, _gaussianKernel, _kernelSize,
                mergeAction, xSample, zSample, xPos, zPos);
        }//method mergeParticle

        /// <summary>
        /// Apply the distribution of blurred height in the terrain
        /// </summary>
        private void ApplyBlurredValue(int x, int z, float value)
        {
            // With interpolation the target height moves. Otherwise the height changes at once and
            // the target is reset to match.
            if (_terrain.interpolateMerge)
                _terrain.SetTargetHeightOffset(x, z, value, false);
            else
            {
                _terrain.SetHeightOffset(x, z, value, false);
                _terrain.ResetTargetHeight(x, z);
            }
        }        
    }
}
