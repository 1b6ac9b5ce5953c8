using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Marks a pickup: vehicles that carry it get an inclinometer and a transfer controller.
	/// </summary>
	public class Chains : MonoBehaviour
	{
	}
}
