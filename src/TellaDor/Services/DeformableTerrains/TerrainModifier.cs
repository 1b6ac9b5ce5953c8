/*
 * Flags the terrain samples beneath a BoxCollider and reports where the collider reaches into the
 * terrain surface. FrameStartupActions needs IsInitialized true and a Manager assigned through the
 * write-only property; it then asks the Manager for the nearest terrain and for one colliding with
 * the collider. ActivateAndCutTerrain casts an upward ray from the terrain base at every sample
 * inside the collider's bounds. Any hit within reach flags the sample UnderModifier, and a hit
 * below the sample surface also raises OnTerrainCut unless cutting is disabled or no terrain
 * collides.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Manages terrain deformations when objects collide with it
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class TerrainModifier : MonoBehaviour
    {
        /// <summary>
        /// When true, samples are still flagged UnderModifier but OnTerrainCut is never raised.
        /// </summary>
        [Tooltip("HACK: To disable the capability of cutting the terrain for this modifier. It only activates the underneath terrain")]
        public bool disableCut = false;

        /// <summary>
        /// Notifies if the modifier has been initialized
        /// </summary>
        [HideInInspector]
        public bool IsInitialized;

        /// <summary>
        /// Set only through the Manager property. FrameStartupActions calls into it once
        /// IsInitialized is true, so it has to be assigned before that.
        /// </summary>
        private Manager _manager;

        private BoxCollider colliderComp;

        /// <summary>
        /// Allows Manager to initialize this class
        /// </summary>
        public Manager Manager { set => _manager = value; }

        /// <summary>
        /// Caches the BoxCollider guaranteed by RequireComponent; all bounds reads and raycasts use
        /// it.
        /// </summary>
        private void Awake()
        {
            colliderComp = GetComponent<BoxCollider>();
        }

        /// <summary>
        /// x and z are sample indices on terrain, and distance is the ray hit distance measured up
        /// from the terrain's base height.
        /// </summary>
        public delegate void TerrainCutEventHandler(DeformableTerrain terrain, int x, int z, float distance);

        public event TerrainCutEventHandler OnTerrainCut;

        public void FrameStartupActions()
        {
            if (!IsInitialized)
            {
                return;
            }

            var nearestTerrain = _manager.GetNearestTerrain(colliderComp);

            if (nearestTerrain == null)
            {
                return;
            }
            var collidingTerrain = _manager.GetCollidingTerrain(colliderComp);

            // The colliding terrain is used only as a flag; the per-sample work always runs on the
            // nearest terrain.
            ActivateAndCutTerrain(nearestTerrain, collidingTerrain != null);
        }

        /// <summary>
        /// Calculates the samples on the terrain that should activate using a grid raycast approach
        /// </summary>
        /// <param name="underneathTerrain">terrain that sits underneath the modifier</param>
        /// <param name="collidesWithTerrainBB">if the terrain is intersecting the modifier's bounding box</param>
        private void ActivateAndCutTerrain(DeformableTerrain underneathTerrain, bool collidesWithTerrainBB)
        {
            Vector3 boundingBoxMin = colliderComp.bounds.min;
            Vector3 boundingBoxMax = colliderComp.bounds.max;

            // The sample range spans the bounds' corners, and both loops include their end
            // indices.
            int xMinSample = underneathTerrain.GetNearestSampleX(boundingBoxMin.x);
            int xMaxSample = underneathTerrain.GetNearestSampleX(boundingBoxMax.x);
            int zMinSample = underneathTerrain.GetNearestSampleZ(boundingBoxMin.z);
            int zMaxSample = underneathTerrain.GetNearestSampleZ(boundingBoxMax.z);

            // One upward ray is reused for every sample; only its origin moves.
            Ray ray = new Ray(Vector3.zero, Vector3.up);

            float terrainYPosition = underneathTerrain.transform.position.y;

            for (int x = xMinSample; x <= xMaxSample; x++)
            {
                for (int z = zMinSample; z <= zMaxSample; z++)
                {
                    Vector3 samplePos = underneathTerrain.GetPositionFromSample(x, z, true, true);

                    ray.origin = new Vector3(samplePos.x, terrainYPosition, samplePos.z);
                    // height is the sample surface above the terrain base, less 0.01, and the ray
                    // length adds maxActiveDistance. Example: base 0 and sample y 2 give a height
                    // of 1.99, and with maxActiveDistance 1 the ray reaches 2.99.
                    float height = (samplePos.y - terrainYPosition) - 0.01f;

                    if (!colliderComp.Raycast(ray, out RaycastHit hit, height + underneathTerrain.maxActiveDistance))
                    {
                        continue;
                    }

                    // A hit closer than height means the collider reaches below the surface. With
                    // height 1.99, a hit at 1.5 raises OnTerrainCut with 1.5, while a hit at 2.5
                    // only flags the sample.
                    if (!disableCut && collidesWithTerrainBB && height > hit.distance)
                    {
                        OnTerrainCut?.Invoke(underneathTerrain, x, z, hit.distance);
                    }

                    // Every hit within reach flags the sample, whether or not a cut was raised.
                    underneathTerrain.SetSampleStatus(x, z, DeformableTerrain.SampleStatus.UnderModifier, true);
                }
            }
        }
    }
}
