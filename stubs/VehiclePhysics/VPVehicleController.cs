// Stand-in for the vehicle physics asset's wheeled vehicle controller (not served by any
// registry): its speed control settings.
namespace VehiclePhysics
{
    public class VPVehicleController : VehicleBase
    {
        public SpeedControl speedControl = new SpeedControl();

        public class SpeedControl
        {
            public bool speedLimiter;
            public float speedLimit;
        }
    }
}
