/*
 * Checks once at start that the object's collider is a trigger and logs an error otherwise, and
 * offers a contact callback that looks up the particle for each contact in the given range, along
 * with its index within its actor.
 */
using static TellaDor.Services.DeformableTerrains.Manager;
using Obi;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(ObiCollider))]
    [RequireComponent(typeof(Collider))]
    public class ObiParticleCounter : MonoBehaviour
    {
        private void Start()
        {
            if (!GetComponent<Collider>().isTrigger)
                Debug.LogError("The collider should be set to true, otherwise no particle will enter the collider");
        }

        public void NotifyParticlesImpact(ObiSolver obiSolver, ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            // Both start and end are inclusive.
            for (int i = start; i <= end; ++i)
            {
                int particleIndex = contactIndices[i];
                int actorIndex = obiSolver.particleToActor[particleIndex].indexInActor;
            }
        }
    }
}
