// Stand-in for the vehicle physics asset's wheel loader control (not served by any registry): boom
// and bucket inputs and positions, and the joints.
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class WheelLoaderControl : MonoBehaviour
    {
        public float boomInput;
        public float bucketInput;
        public float boomPosition;
        public float bucketPosition;

        public Transform boomJoint;
        public Transform bucketJoint;
        public Transform steeringJoint;
    }
}
