/*
 * Vehicle's Awake calls SetVehiclePhysics with its VehicleBase on every listed component that
 * implements this.
 */
namespace VehicleDynamics
{
	public interface IVehiclePhysicsReliant
	{
		void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase);
	}
}
