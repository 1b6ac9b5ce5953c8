/*
 * A single parameterless GetInternalObject call; Vehicle's setup loop calls SetVehicle and
 * SetVehiclePhysics but not this.
 */
namespace VehicleDynamics
{
	public interface IInternalObjectReliant
	{
		void GetInternalObject();
	}
}
