// Stand-in for the vehicle physics asset's energy provider, an internal object of the vehicle (not
// served by any registry): the energy its sensor reports as delivered.
namespace VehiclePhysics
{
    public class EnergyProvider
    {
        public float sensorDeliveredEnergy;
    }
}
