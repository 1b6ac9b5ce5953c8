/*
 * Passes an excavator-loader's operator inputs to the physics ExcavatorLoaderControl and reads its
 * joint state back. SetVehicle must run first, because every member uses the control, engine or
 * shovel collider that it caches. Each Set*Input writes to the control, but writes 0 while the
 * engine is not working or Enabled is false. The getters, position properties and Is*Moving checks
 * only read the control's current fields, so they reflect the last inputs written.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class ExcavatorLoader : IExcavatorLoader, IVehicleReliant
	{
		public bool AguilonMode { get; private set; }

		VehiclePhysics.Specialized.ExcavatorLoaderControl excavatorControl;
		IEngine engine;
		RampCollider shovelCollider;

		public void SetVehicle(Vehicle vehicle)
		{
			excavatorControl = vehicle.VehicleBase.GetComponent<VehiclePhysics.Specialized.ExcavatorLoaderControl>();
			engine = vehicle.GetInteriorComponent<IEngine>();
			// The true argument lets GetComponentInChildren also search inactive children, so the
			// collider is found even when its object is disabled.
			shovelCollider = vehicle.VehicleBase.GetComponentInChildren<RampCollider>(true);
		}

		public void SetSwingInput(float input)
		{
			excavatorControl.swingInput = IsOn() && enabled ? input : 0;
		}

		public void SetBoomInput(float input)
		{
			excavatorControl.boomInput = IsOn() && enabled ? input : 0;
		}

		public void SetArmInput(float input)
		{
			excavatorControl.armInput = IsOn() && enabled ? input : 0;
		}

		public void SetFrontBucketInput(float input)
		{
			excavatorControl.frontBucketInput = IsOn() && enabled ? input : 0;
		}

		public void SetRearBucketInput(float input)
		{
			// In AguilonMode, while the shovel collider reports contact, a zero or negative rear
			// bucket input becomes 0 whatever the engine state. Positive input still goes through
			// the usual engine and Enabled gate. Example: input -0.5 with contact gives 0; input
			// 0.5 gives 0.5 if the engine works.
			if (input <= 0 && AguilonMode && shovelCollider.IsColliding)
				excavatorControl.rearBucketInput = 0;
			else
				excavatorControl.rearBucketInput = IsOn() && enabled ? input : 0;
		}

		public void SetAguilonMode(bool _enable)
		{
			AguilonMode = _enable;
		}

		public float GetSwingInput()
		{
			return excavatorControl.swingInput;
		}

		public float GetBoomInput()
		{
			return excavatorControl.boomInput;
		}

		public float GetArmInput()
		{
			return excavatorControl.armInput;
		}

		public float GetRearBucketInput()
		{
			return excavatorControl.rearBucketInput;
		}

		public float GetFrontBucketInput()
		{
			return excavatorControl.frontBucketInput;
		}

		bool IsOn()
		{
			return engine.IsWorking();
		}

		public float BoomPosition
		{
			get { return excavatorControl.boomPosition; }
		}

		public float ArmPosition
		{
			get { return excavatorControl.armPosition; }
		}

		public float FrontBucketPosition
		{
			get { return excavatorControl.frontBucketPosition; }
		}

		public float RearBucketPosition
		{
			get { return excavatorControl.rearBucketPosition; }
		}

		public float SwingPosition
		{
			get { return excavatorControl.swingPosition; }
		}

		/// <summary>
		/// Turns the signed front bucket input into a pedal reading: positive input is returned as
		/// it is, and zero or negative input gives 0.
		/// </summary>
		public float GetOpenBucketPedal()
		{
			float openBucket = 0;

			if (excavatorControl.frontBucketInput > 0)
				openBucket = excavatorControl.frontBucketInput;

			return openBucket;
		}

		public float GetCloseBucketPedal()
		{
			float closeBucket = 0;

			if (excavatorControl.frontBucketInput < 0)
				closeBucket = Mathf.Abs(excavatorControl.frontBucketInput);

			return closeBucket;
		}

		public Quaternion SwingLocalRotation
		{
			get { return excavatorControl.swingJoint.transform.localRotation; }
		}

		public Quaternion BoomLocalRotation
		{
			get { return excavatorControl.boomJoint.transform.localRotation; }
		}

		public Quaternion ArmLocalRotation
		{
			get { return excavatorControl.armJoint.transform.localRotation; }
		}

		public Quaternion FrontBucketLocalRotation
		{
			get { return excavatorControl.frontBucketJoint.transform.localRotation; }
		}

		public Quaternion RearBucketLocalRotation
		{
			get { return excavatorControl.rearBucketJoint.transform.localRotation; }
		}

		/// <summary>
		/// Starts true and gates every Set*Input call through the Enabled property.
		/// </summary>
		bool enabled = true;
		float _minDisplacement = 0.01f;

		/// <summary>
		/// Moving means the input pushes toward a limit not yet reached, with positions read as
		/// 0..1. Position 1 with input 0.3 gives false; position 0.5 with input -0.2 gives true.
		/// </summary>
		public bool IsBoomMoving()
		{
			return ((excavatorControl.boomPosition > 0 && excavatorControl.boomInput < 0) ||
			(excavatorControl.boomPosition < 1 && excavatorControl.boomInput > 0));
		}

		public bool IsArmMoving()
		{
			return ((excavatorControl.armPosition > 0 && excavatorControl.armInput < 0) ||
				(excavatorControl.armPosition < 1 && excavatorControl.armInput > 0));
		}

		public bool IsSwingMoving()
		{
			// Swing has no end stops here, so any nonzero input counts as moving.
			return (excavatorControl.swingInput != 0);
		}

		public bool IsBucketMoving()
		{
			return ((excavatorControl.rearBucketPosition > 0 && excavatorControl.rearBucketInput < 0) ||
				(excavatorControl.rearBucketPosition < 1 && excavatorControl.rearBucketInput > 0));
		}

		public bool IsBucketOpening()
		{
			return ((excavatorControl.frontBucketPosition > 0 && excavatorControl.frontBucketInput < 0) ||
				(excavatorControl.frontBucketPosition < 1 && excavatorControl.frontBucketInput > 0));
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}
}
