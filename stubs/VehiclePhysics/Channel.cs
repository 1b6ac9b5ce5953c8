// Stand-in for the vehicle physics asset's data bus channels (not served by any registry).
namespace VehiclePhysics
{
    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
    }
}
