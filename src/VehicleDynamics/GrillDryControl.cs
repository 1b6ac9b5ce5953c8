/*
 * Holds one drying flag that SetDryer writes and GrillsAreDrying reads back; SetVehiclePhysics
 * does nothing.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class GrillDryControl : MonoBehaviour, IGrillDryControl
	{
		private bool _isDrying;

		public bool GrillsAreDrying()
		{
			return _isDrying;
		}

		public void SetDryer(bool dryerEnabled)
		{
			_isDrying = dryerEnabled;
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
		}
	}
}
