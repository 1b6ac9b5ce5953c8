// Stand-in for the vehicle physics asset's indices of the Vehicle channel (not served by any
// registry): EngineWorking is nonzero while the engine runs.
namespace VehiclePhysics
{
    public static class VehicleData
    {
        public const int EngineWorking = 0;
    }
}
