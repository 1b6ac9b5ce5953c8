namespace VehicleDynamics
{
	/// <summary>
	/// Holds whether the kickstand is down, as the cabin sets it.
	/// </summary>
	public class Kickstand : IKickstand
	{
		public bool IsMounted { get; set; }
	}
}
