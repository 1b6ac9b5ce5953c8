// Stand-in for the vehicle physics asset's tracked vehicle controller (not served by any registry):
// track inputs.
namespace VehiclePhysics.Specialized
{
    public class VPTrackedVehicleController : VehicleBase
    {
        public float leftTrackInput;
        public float rightTrackInput;
    }
}
