namespace VehicleDynamics
{
	/// <summary>
	/// Retarder torques; Vehicle adds a Retarder only when its VehicleBase has a Retarder internal
	/// object.
	/// </summary>
	public interface IRetarder : IComponent
	{
		bool HasSettings { get; }
		float MaxTorque { get; set; }
		float PeakTorque { get; set; }
	}
}
