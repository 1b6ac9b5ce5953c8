namespace VehicleDynamics
{
	/// <summary>
	/// Figures of a vehicle's model that do not change while it runs.
	/// </summary>
	public interface IStaticInfo : IComponent
	{
		float MaxSpeed { get; }
	}
}
