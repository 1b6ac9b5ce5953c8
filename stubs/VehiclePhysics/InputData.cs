// Stand-in for the vehicle physics asset's indices of the Input channel (not served by any registry).
namespace VehiclePhysics
{
    public static class InputData
    {
        public const int Throttle = 1;
    }
}
