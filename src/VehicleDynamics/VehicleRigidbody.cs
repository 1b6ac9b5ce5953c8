/*
 * Wraps a Unity Rigidbody to report its speed, the magnitude of its velocity.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class VehicleRigidbody
	{
		readonly Rigidbody _rigidbody;

		public VehicleRigidbody(Rigidbody rigidbody)
		{
			_rigidbody = rigidbody;
		}

		public float SpeedInMeterPerSecond()
		{
			return _rigidbody.velocity.magnitude;
		}
	}
}
