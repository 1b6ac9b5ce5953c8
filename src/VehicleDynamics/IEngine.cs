/*
 * Vehicle component that answers whether the engine runs; Engine reads it from the physics data
 * bus.
 */
namespace VehicleDynamics
{
	public interface IEngine : IComponent
	{
		bool IsWorking();
	}
}
