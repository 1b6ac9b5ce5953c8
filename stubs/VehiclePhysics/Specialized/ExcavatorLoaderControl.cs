// Stand-in for the vehicle physics asset's excavator loader control (not served by any registry):
// joint inputs, joint positions (0 to 1) and the joints.
using UnityEngine;

namespace VehiclePhysics.Specialized
{
    public class ExcavatorLoaderControl : MonoBehaviour
    {
        public float swingInput;
        public float boomInput;
        public float armInput;
        public float frontBucketInput;
        public float rearBucketInput;

        public float swingPosition;
        public float boomPosition;
        public float armPosition;
        public float frontBucketPosition;
        public float rearBucketPosition;

        public Transform swingJoint;
        public Transform boomJoint;
        public Transform armJoint;
        public Transform frontBucketJoint;
        public Transform rearBucketJoint;
    }
}
