/*
 * Vehicle's Awake calls SetVehicle with itself on every listed component that implements this,
 * just before SetVehiclePhysics.
 */
namespace VehicleDynamics
{
	public interface IVehicleReliant
	{
		void SetVehicle(Vehicle vehicle);
	}
}
