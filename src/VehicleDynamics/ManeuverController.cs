/*
 * Each physics step, pushes the rigidbody forward or back with a force scaled by input in -1..1
 * that falls linearly with speed. While the kickstand is mounted, no force is applied and both
 * outputs read zero. SetVehicle must run before the first FixedUpdate.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class ManeuverController : MonoBehaviour, IVehicleReliant, IManeuver
	{
		[SerializeField] float slope = -5;
		[SerializeField] float maxForce = 10;
		[SerializeField] float maxSpeed = 5 / 3.6f; // 5 km/h

		[Range(-1, 1)]
		public float input;

		public float Input { get { return input; } }
		public float RawForce { get; private set; }
		public Vector3 ResultForce { get; private set; }

		VehiclePhysics.VehicleBase vehicle;
		IKickstand kickstand;

		public void FixedUpdate()
		{
			if (kickstand.IsMounted)
			{
				RawForce = 0;
				ResultForce = Vector3.zero;
			}
			else
			{
				float speed = vehicle.speed;
				RawForce = GetForce(speed);

				ResultForce = RawForce * input * Vector3.forward;

				vehicle.cachedRigidbody.AddRelativeForce(ResultForce);
			}
		}

		public float GetForce(float speed)
		{
			// Force vs speed is linear
			float m = slope; // in N/(m/s)

			// The force reaches zero at maxSpeed
			float B = -m* maxSpeed;

			// With the defaults, F = -5 * speed + 6.94: 6.94 N at standstill, 0 at 5 km/h and
			// negative above that, with a cap at maxForce 10.
			float forceN = m * speed + B; // in N

			forceN = Mathf.Min(maxForce, forceN);

			return forceN;
		}

		public void SetInput(float input)
		{
			this.input = input;
		}

		public void SetVehicle(Vehicle v)
		{
			vehicle = v.VehicleBase;
			kickstand = v.GetInteriorComponent<IKickstand>();
		}
	}
}
