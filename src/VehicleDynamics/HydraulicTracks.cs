/*
 * Passes integer left and right track commands to the hydraulic tracked-vehicle controller,
 * storing and sending 0 while the engine is not working or IsBlocked is set. SetVehicle must run
 * first, and the VehicleBase must be of that controller type because it is cast directly.
 */
namespace VehicleDynamics
{
	public class HydraulicTracks : IVehicleReliant, ITracks
	{
		public float LeftTrack { get; private set; }
		public float RightTrack { get; private set; }
		public bool IsBlocked { get; set; }

		VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController trackVehicleController;
		IEngine engine;

		public void SetLeftTrackInput(int input)
		{
			LeftTrack = IsOn() && !IsBlocked ? input : 0;
			trackVehicleController.leftTrackInput = LeftTrack;
		}

		public void SetRightTrackInput(int input)
		{
			RightTrack = IsOn() && !IsBlocked ? input : 0;
			trackVehicleController.rightTrackInput = RightTrack;
		}

		bool IsOn()
		{
			return engine.IsWorking();
		}

		public void SetVehicle(Vehicle vehicle)
		{
			trackVehicleController = (VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController) vehicle.VehicleBase;
			engine = vehicle.GetInteriorComponent<IEngine>();
		}
	}
}
