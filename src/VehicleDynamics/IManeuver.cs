using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Vehicle component that takes an input and gives a raw force, a resulting vector and a force
	/// for a speed.
	/// </summary>
	public interface IManeuver : IComponent
	{
		float Input { get; }
		float RawForce { get; }
		Vector3 ResultForce { get; }

		float GetForce(float speed);
		void SetInput(float input);
	}
}
