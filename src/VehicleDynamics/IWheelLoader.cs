/*
 * Wheel loader component whose boom and bucket take inputs and report positions and local
 * rotations, with a steering rotation and enable flags for arm and bucket; Vehicle asks
 * WheelLoader.CreateIfWheelLoader for one.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public interface IWheelLoader : IComponent
	{
		Quaternion BoomLocalRotation { get; }
		Quaternion BucketLocalRotation { get; }
		Quaternion SteeringLocalRotation { get; }
		float BoomPosition { get; }
		float BucketPosition { get; }
		bool ArmEnabled { get; set; }
		bool BucketEnabled { get; set; }

		void SetBoomInput(float input);
		void SetBucketInput(float input);
	}
}
