using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// The ground materials the vehicles drive on, made by the physic environment.
	/// </summary>
	public class ExtendedGroundMaterialManager : MonoBehaviour
	{
	}
}
