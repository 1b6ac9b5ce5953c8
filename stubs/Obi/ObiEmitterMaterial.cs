// Stand-in for the Obi particle physics engine's emitter material (not served by any registry):
// particles per cubic unit and rest density.
using UnityEngine;

namespace Obi
{
    public class ObiEmitterMaterial : ScriptableObject
    {
        public float resolution = 1;
        public float restDensity = 1000;

        public void CommitChanges()
        {
        }
    }
}
