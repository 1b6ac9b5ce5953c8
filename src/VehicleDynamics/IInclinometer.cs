/*
 * Vehicle component giving Rolling and Pitching with their maxima; Vehicle asks
 * InclinometerController.CreateIfPickup for it.
 */
namespace VehicleDynamics
{
	public interface IInclinometer : IComponent
	{
		float Rolling { get; }
		float Pitching { get; }
		float MaxRolling { get; }
		float MaxPitching { get; }
	}
}
