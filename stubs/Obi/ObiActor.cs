// Stand-in for the Obi particle physics engine's actor (not served by any registry): a
// component whose particles live in the solver found on it or above it.
using UnityEngine;

namespace Obi
{
    public class ObiActor : MonoBehaviour
    {
        public ObiSolver solver => GetComponentInParent<ObiSolver>();

        public void PushDataToSolver(ParticleData data)
        {
        }
    }
}
