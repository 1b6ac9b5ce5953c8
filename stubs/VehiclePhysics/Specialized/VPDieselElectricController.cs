// Stand-in for the vehicle physics asset's diesel-electric hauler controller (not served by any
// registry): brake switches and speed limits.
namespace VehiclePhysics.Specialized
{
    public class VPDieselElectricController : VehicleBase
    {
        public enum AutoSpeedMode
        {
            Off,
            Cruise,
            Retarder
        }

        public bool loadDumpBrakeSwitch;
        public bool parkingBrakeSwitch;
        public bool forwardSpeedLimit;
        public float forwardSpeedLimitKph;
        public float reverseSpeedLimitKph;
    }
}
