using System;

namespace VehicleDynamics
{
	/// <summary>
	/// The first vehicle that tells it is ready becomes the main vehicle; callbacks subscribed
	/// after that run at once.
	/// </summary>
	public class VehicleService : IVehicleService
	{
		Action _onVehicleReady;

		public Vehicle MainVehicle { get; private set; }

		public void SubscribeVehicleReady(Action onVehicleReady)
		{
			if (MainVehicle != null)
				onVehicleReady();
			else
				_onVehicleReady += onVehicleReady;
		}

		public void SetVehicleReady(Vehicle vehicle)
		{
			if (MainVehicle != null)
				return;

			MainVehicle = vehicle;
			Action onVehicleReady = _onVehicleReady;
			_onVehicleReady = null;
			onVehicleReady?.Invoke();
		}
	}
}
