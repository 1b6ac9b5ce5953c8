/*
 * Wraps a Unity Transform to expose only its forward direction.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class VehicleTransform
	{
		readonly Transform _transform;

		public VehicleTransform(Transform transform)
		{
			_transform = transform;
		}

		public Vector3 Forward => _transform.forward;
	}
}
