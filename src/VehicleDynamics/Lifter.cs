using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// The lifting device of a forklift: measures each frame how fast its forks move up or down,
	/// as a fraction of their maximum lift speed.
	/// </summary>
	public class Lifter : MonoBehaviour, ILifter
	{
		public Transform forks;
		public float maxLiftSpeed = 0.5f; // m/s

		float lastHeight;

		public float NormalizedLiftSpeed { get; private set; }

		void Awake()
		{
			lastHeight = forks.localPosition.y;
		}

		void Update()
		{
			float height = forks.localPosition.y;
			NormalizedLiftSpeed = Mathf.Clamp((height - lastHeight) / Time.deltaTime / maxLiftSpeed, -1, 1);
			lastHeight = height;
		}
	}
}
