using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Class that implements erosion methods for deformable terrains
    /// </summary>
    public class Eroder
    {
        private DeformableTerrain _terrain;
        private int _nSamplesX;
        private int _nSamplesZ;
        private float _timeCounter;

        //private variables
        private int _slopeThreshold;
        private float _compressionRatio;
        float[,] weightKernel = new float[3, 3];
        bool[,] downhillSamples = new bool[3, 3];

        public Eroder(DeformableTerrain terrain, int slope, float compressionRatio)
        {
            _terrain = terrain;
            _slopeThreshold = slope;
            _compressionRatio = compressionRatio;            

            // Diagonal neighbours get weight sqrt(2)/2 and edge neighbours weight 1. Dividing by
            // 4w+4 (about 6.83) makes the eight weights sum to 1: each diagonal gets about 0.104
            // and each edge about 0.146. The centre cell stays 0.
            float w = Mathf.Sqrt(2.0f) / 2.0f;
            float sum = 4 * w + 4;
            float wDiv = w / sum;
            float eDiv = 1.000f / sum;
            weightKernel[0, 0] = wDiv;
            weightKernel[2, 0] = wDiv;
            weightKernel[0, 2] = wDiv;
            weightKernel[2, 2] = wDiv;
            weightKernel[0, 1] = eDiv;
            weightKernel[1, 0] = eDiv;
            weightKernel[1, 2] = eDiv;
            weightKernel[2, 1] = eDiv;

            _nSamplesX = _terrain.NumSamplesX;
            _nSamplesZ = _terrain.NumSamplesZ;
        }

        public void ErodeTerrain(List<DeformableTerrain.Sample> samples)
        {         
            // Samples under a modifier or being interpolated are left alone. Any other writer to
            // those heights would fight this erosion.
            foreach (var sample in samples)
            {                
                //if the sample is already modified by a collider, skip it. It will be erased by it.
                if (_terrain.GetSampleStatus(sample.x, sample.z, DeformableTerrain.SampleStatus.UnderModifier))
                    continue;

                //if the sample is being interpolated for a certain action, skip it too
                if (_terrain.GetSampleStatus(sample.x, sample.z, DeformableTerrain.SampleStatus.Interpolating))
                    continue;
                                                
                ErodeSample(sample.x, sample.z);
            }        
        }

        /// <summary>
        /// This method erodes the sample to distributed parts to its neighbours that are located downhill (including itself)
        /// </summary>
        public void ErodeSample(int sampleX, int sampleZ)
        {
            bool hasNeighboursDownhill = false;
            float currentHeight = _terrain.GetHeight(sampleX, sampleZ, false, false);
            
            float volumeToErode = 0;
            for (int x = sampleX - 1; x <= sampleX + 1; x++)
            {
                for (int z = sampleZ - 1; z <= sampleZ + 1; z++)
                {
                    // This maps the neighbour coordinate from sampleX-1..sampleX+1 to kernel index
                    // 0..2. The same mapping is used in ErodeToNeighbours.
                    int kernelX = -sampleX + 1 + x;
                    int kernelZ = -sampleZ + 1 + z;

                    // The flag is cleared before the centre and out-of-grid checks. That way a
                    // flag left over from the previous sample can never mark an invalid cell as
                    // downhill.
                    downhillSamples[kernelX, kernelZ] = false;

                    //skip the sample being eroded
                    if (x == sampleX && z == sampleZ)
                        continue;

                    //skip samples outside of the heightmap
                    if (x >= _terrain.NumSamplesX || x < 0 || z >= _terrain.NumSamplesZ || z < 0)
                        continue;
                    
                    // This is the horizontal world distance to the neighbour. For a diagonal
                    // neighbour it is sqrt(SampleSizeX² + SampleSizeZ²). It is never zero, because
                    // the centre cell is skipped.
                    float offsetHeight = GetVolumeToErodeBetweenSamples(currentHeight, x, z, new Vector3((x - sampleX) * _terrain.SampleSizeX, 0, (z - sampleZ) * _terrain.SampleSizeZ).magnitude);
                    if (offsetHeight > 0)
                    {
                        volumeToErode += offsetHeight;
                        hasNeighboursDownhill = true;
                        downhillSamples[kernelX, kernelZ] = true;
                    }
                }
            }

            // The total height drop to downhill neighbours is scaled by the compression ratio
            // before it is moved.
            volumeToErode *= _compressionRatio;

            //no downhill samples where detected near the sample
            if (!hasNeighboursDownhill || volumeToErode <= 0)
                return;

            // The sample is lowered only by the sum that SetTargetHeightOffset reports for the
            // neighbours, not by the requested amount. This keeps the amount removed equal to the
            // amount the neighbours took.
            volumeToErode = ErodeToNeighbours(sampleX, sampleZ, volumeToErode);

            //erode the original sample
            _terrain.SetTargetHeightOffset(sampleX, sampleZ, -volumeToErode, false);
        }

        private float GetVolumeToErodeBetweenSamples(float currentHeight, int x, int z, float distance)
        {
            //if the value is negative or 0, the sample is uphill. Skip it.
            float offsetHeight = currentHeight - _terrain.GetHeight(x, z, false, false);
            if (offsetHeight <= 0)
                return 0;

            //thresholding by degrees            
            if (Mathf.Rad2Deg * Mathf.Atan(offsetHeight / distance) <= _slopeThreshold)
                return 0;

            return offsetHeight;
        }        

        /// <summary>
        /// This relies on downhillSamples as filled by the ErodeSample call just before it. The
        /// shared arrays mean that calls for different samples must not interleave.
        /// </summary>
        private float ErodeToNeighbours(int sampleX, int sampleZ, float volumeToErode)
        {
            float erodedVolume = 0;
            for (int x = sampleX - 1; x <= sampleX + 1; x++)
            {
                for (int z = sampleZ - 1; z <= sampleZ + 1; z++)
                {                    
                    //skip the sample being eroded
                    if (x == sampleX && z == sampleZ)
                        continue;

                    int kernelX = -sampleX + 1 + x;
                    int kernelZ = -sampleZ + 1 + z;

                    //skip not downhill samples
                    if (!downhillSamples[kernelX, kernelZ])
                        continue;

                    //distribute volume to neighbours
                    float dissipatedVolume = volumeToErode * weightKernel[kernelX, kernelZ];
                    dissipatedVolume = _terrain.SetTargetHeightOffset(x, z, dissipatedVolume, false);
                    erodedVolume += dissipatedVolume;                    
                }
            }
            return erodedVolume;
        }                        
    }
}
