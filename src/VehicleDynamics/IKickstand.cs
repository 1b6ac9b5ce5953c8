namespace VehicleDynamics
{
	/// <summary>
	/// Reports whether the kickstand is mounted; Vehicle adds a Kickstand only when a
	/// ManeuverController is under it.
	/// </summary>
	public interface IKickstand : IComponent
	{
		bool IsMounted { get; }
	}
}
