// Stand-in for the vehicle physics asset's retarder, an internal object of the vehicle (not served
// by any registry): its torque settings, null until the scene gives some.
namespace VehiclePhysics
{
    public class Retarder
    {
        public Settings settings;

        public class Settings
        {
            public float maxTorque;
            public float peakTorque;
        }
    }
}
