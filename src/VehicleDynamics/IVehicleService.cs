using System;

namespace VehicleDynamics
{
	/// <summary>
	/// Knows the main vehicle of the scene and tells whoever waits for it to be ready.
	/// </summary>
	public interface IVehicleService
	{
		Vehicle MainVehicle { get; }

		void SubscribeVehicleReady(Action onVehicleReady);

		void SetVehicleReady(Vehicle vehicle);
	}
}
