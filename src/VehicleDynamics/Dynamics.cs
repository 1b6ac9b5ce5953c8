using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// How the vehicle moves: its rigidbody and its transform.
	/// </summary>
	public class Dynamics
	{
		public VehicleRigidbody VehicleRigidbody { get; }
		public VehicleTransform VehicleTransform { get; }

		public Dynamics(Rigidbody rigidbody, Transform transform)
		{
			VehicleRigidbody = new VehicleRigidbody(rigidbody);
			VehicleTransform = new VehicleTransform(transform);
		}
	}
}
