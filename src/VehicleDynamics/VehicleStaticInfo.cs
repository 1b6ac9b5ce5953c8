using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// The vehicle model's figures, as set on the vehicle in the scene.
	/// </summary>
	public class VehicleStaticInfo : MonoBehaviour, IStaticInfo
	{
		public float maxSpeed = 20;

		public float MaxSpeed { get { return maxSpeed; } }
	}
}
