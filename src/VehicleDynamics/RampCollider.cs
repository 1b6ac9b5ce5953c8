using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Counts the colliders touching this one, from the trigger and collision messages.
	/// </summary>
	public class RampCollider : MonoBehaviour
	{
		int _contacts;

		public bool IsColliding => _contacts > 0;

		void OnTriggerEnter(Collider other)
		{
			_contacts++;
		}

		void OnTriggerExit(Collider other)
		{
			_contacts--;
		}

		void OnCollisionEnter(Collision collision)
		{
			_contacts++;
		}

		void OnCollisionExit(Collision collision)
		{
			_contacts--;
		}
	}
}
