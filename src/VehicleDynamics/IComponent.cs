namespace VehicleDynamics
{
	/// <summary>
	/// A part of a vehicle that the Vehicle holds and hands out through GetInteriorComponent.
	/// </summary>
	public interface IComponent
	{
	}
}
