// Stand-in for the vehicle physics asset's stabilizers control (not served by any registry): side
// inputs, positions (0 to 1) and each stabilizer's joint.
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class StabilizersControl : MonoBehaviour
    {
        public float leftInput;
        public float rightInput;
        public float leftPosition;
        public float rightPosition;
        public Stabilizer leftStabilizer = new Stabilizer();
        public Stabilizer rightStabilizer = new Stabilizer();

        public class Stabilizer
        {
            public Transform joint;
        }
    }
}
