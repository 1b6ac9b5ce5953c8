/*
 * Vehicle component for the swing, boom, arm, front bucket and rear bucket: each takes an input
 * through its setter and reports a position and a local rotation, and the Is...Moving queries
 * report motion. Vehicle adds an ExcavatorLoader only when its VehicleBase carries an
 * ExcavatorLoaderControl.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public interface IExcavatorLoader : IComponent
	{
		/// <summary>
		/// Read here, but changed only through SetAguilonMode.
		/// </summary>
		bool AguilonMode { get; }
		bool Enabled { get; set; }

		float BoomPosition { get; }
		float ArmPosition { get; }
		float FrontBucketPosition { get; }
		float RearBucketPosition { get; }
		float SwingPosition { get; }

		Quaternion SwingLocalRotation { get; }
		Quaternion BoomLocalRotation { get; }
		Quaternion ArmLocalRotation { get; }
		Quaternion FrontBucketLocalRotation { get; }
		Quaternion RearBucketLocalRotation { get; }

		void SetSwingInput(float input);
		void SetBoomInput(float input);
		void SetArmInput(float input);
		void SetFrontBucketInput(float input);
		void SetRearBucketInput(float input);
		void SetAguilonMode(bool _enable);

		float GetSwingInput();
		float GetBoomInput();
		float GetArmInput();
		float GetRearBucketInput();
		float GetFrontBucketInput();
		float GetOpenBucketPedal();
		float GetCloseBucketPedal();

		bool IsBoomMoving();
		bool IsArmMoving();
		bool IsSwingMoving();
		bool IsBucketMoving();
		bool IsBucketOpening();
	}
}
