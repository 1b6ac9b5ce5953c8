/*
 * Reports the body's roll and pitch in degrees and keeps the largest absolute value seen. The
 * maxima update only when Rolling or Pitching is read, so they cover only the moments that were
 * sampled.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class InclinometerController : IInclinometer, IComponent
	{
		private VehiclePhysics.VehicleBase vehicleBase;
		private float maxRolling;
		private float maxPitching;

		public InclinometerController(Vehicle vehicle)
		{
			vehicleBase = vehicle.VehicleBase;
		}

		public static InclinometerController CreateIfPickup(Vehicle vehicle)
		{
			var pickup = vehicle.GetComponent<Chains>();
			if (pickup != null)
			{
				return new InclinometerController(vehicle);
			}

			return null;
		}
		

		public float Rolling
		{
			get
			{
				// Euler angles come in 0..360. Values over 180 are folded into -180..180, and then
				// the sign is flipped for the return. Example: z = 350 gives r = -10, so
				// maxRolling is at least 10 and the result is 10.
				var r = vehicleBase.transform.rotation.eulerAngles.z;
				if (r > 180) r -= 360;

				var angle = r;
				if (angle<0) angle *= -1;
				if (angle > maxRolling) maxRolling = angle;
				if (maxRolling > 180) maxRolling = 180;

				return r * -1f;
			}
		}
		public float Pitching
		{
			get
			{
				var p = vehicleBase.transform.rotation.eulerAngles.x;
				if (p > 180) p -= 360;
				
				var angle = p;
				if (angle < 0) angle *= -1;
				if (angle > maxPitching) maxPitching = angle;
				if (maxPitching > 180) maxPitching = 180;
				return p * -1f;
			}
		}

		public float MaxRolling => maxRolling;
		public float MaxPitching => maxPitching;
	}
}
