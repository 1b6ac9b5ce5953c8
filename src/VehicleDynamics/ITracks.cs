/*
 * Left and right tracks driven by int inputs, their values, and a blocked flag; Vehicle adds
 * Tracks to each VPTrackedVehicleController.
 */
namespace VehicleDynamics
{
	public interface ITracks : IComponent
	{
		float LeftTrack { get; }
		float RightTrack { get; }
		bool IsBlocked { get; set; }

		void SetLeftTrackInput(int input);
		void SetRightTrackInput(int input);
	}
}
