using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RabbitTurtleControl : MonoBehaviour, IRabbitTurtleControl, IVehiclePhysicsReliant
	{
		public enum Mode
		{
			Turtle,
			Rabbit
		}

		public float turtleSpeedInKmH = 25.0f;

		public Mode CurrentMode { get; private set; } = Mode.Rabbit;
		VPVehicleController vehicleController;

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicleController = (VPVehicleController) vehiclebase;
			// Rabbit is applied before the conversion below; if the engine is off, the mode stays
			// at its default, Rabbit.
			SetMode(Mode.Rabbit);

			// Turns km/h into m/s once, so 25 becomes about 6.94; calling SetVehiclePhysics again
			// would divide again.
			turtleSpeedInKmH /= 3.6f;
		}

		public void SetMode(Mode newMode)
		{
			if (Utils.IsEngineWorking(vehicleController) == false)
				return;

			CurrentMode = newMode;

			// Applied even when the mode is unchanged, so the limiter always follows it.
			OnModeChanged();
		}

		void OnModeChanged()
		{
			if (CurrentMode == Mode.Turtle)
			{
				vehicleController.speedControl.speedLimiter = true;
				vehicleController.speedControl.speedLimit = turtleSpeedInKmH;
			}
			else
				vehicleController.speedControl.speedLimiter = false;
		}
	}
}
