// Stand-in for the vehicle physics asset's hydraulic tracked vehicle controller (not served by any
// registry): track inputs, max track rpm and fast idle rpm.
namespace VehiclePhysics.Specialized
{
    public class VPHydraulicTrackedVehicleController : VehicleBase
    {
        public float leftTrackInput;
        public float rightTrackInput;
        public float maxTrackRpm;
        public float fastIdleRpm;
    }
}
