namespace VehicleDynamics
{
	public interface ILifter : IComponent
	{
		/// <summary>
		/// Lift speed as a fraction of the maximum: positive up, negative down.
		/// </summary>
		float NormalizedLiftSpeed { get; }
	}
}
