namespace VehicleDynamics
{
	/// <summary>
	/// Reads whether the engine works from the vehicle physics' data bus.
	/// </summary>
	public class Engine : IEngine, IVehiclePhysicsReliant
	{
		VehiclePhysics.VehicleBase _vehicle;

		public bool IsWorking()
		{
			return Utils.IsEngineWorking(_vehicle);
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			_vehicle = vehiclebase;
		}
	}
}
