/*
 * Switches the hydraulic tracked controller's maxTrackRpm between turtleRpm and RabbitRpm.
 * OnModeChanged runs only when the mode actually changes. CurrentMode starts as Turtle, the enum's
 * first value, so choosing Turtle first writes nothing. SetVehiclePhysics must come before any
 * change.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class TrackVehicleRabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehiclePhysicsReliant
	{
		public float turtleRpm = 7f;
		public float RabbitRpm = 14f;

		public RabbitTurtleControl.Mode CurrentMode { get; private set; }
		VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController vehicleController;

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			vehicleController = (VehiclePhysics.Specialized.VPHydraulicTrackedVehicleController) vehiclebase;
		}

		public void SetMode(RabbitTurtleControl.Mode newMode)
		{
			var OldMode = CurrentMode;
			CurrentMode = newMode;

			if (OldMode != CurrentMode)
				OnModeChanged();
		}

		void OnModeChanged()
		{
			if (CurrentMode == RabbitTurtleControl.Mode.Turtle)
			{
				vehicleController.maxTrackRpm = turtleRpm;
			}
			else
				vehicleController.maxTrackRpm = RabbitRpm;
		}
	}
}
