using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public static class Utils
	{
		public static bool IsEngineWorking(VehicleBase vehicle)
		{
			return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineWorking) != 0;
		}

		/// <summary>
		/// Scales a float to the int the data bus carries: 0.5 with scale 10000 gives 5000.
		/// </summary>
		public static int Float2ODBII(float value, float scale)
		{
			return Mathf.RoundToInt(value * scale);
		}
	}
}
