/*
 * Passes boom and bucket commands to the physics WheelLoaderControl and reads back joint rotations
 * and positions. Instances come only from CreateIfWheelLoader, which returns null if the vehicle
 * base lacks that control. Inputs become 0 while the engine is not working. ArmEnabled gates both
 * boom and bucket, while BucketEnabled gates only the bucket.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class WheelLoader : IWheelLoader
	{
		VehiclePhysics.Specialized.WheelLoaderControl wheelLoaderControl;
		IEngine engine;
		bool armEnabled = true;
		bool bucketEnabled = true;

		public static WheelLoader CreateIfWheelLoader(Vehicle vehicle)
		{
			var w = vehicle.VehicleBase.GetComponent< VehiclePhysics.Specialized.WheelLoaderControl>();
			if (w != null)
			{
				var eng = vehicle.GetInteriorComponent<IEngine>();
				return new WheelLoader(w, eng);
			}
			return null;
		}

		private WheelLoader(VehiclePhysics.Specialized.WheelLoaderControl wheelLoaderControl, IEngine engine)
		{
			this.engine = engine;
			this.wheelLoaderControl = wheelLoaderControl;
		}

		public Quaternion BoomLocalRotation
		{
			get { return wheelLoaderControl.boomJoint.transform.localRotation; }
		}

		public Quaternion BucketLocalRotation
		{
			get { return wheelLoaderControl.bucketJoint.transform.localRotation; }
		}

		public Quaternion SteeringLocalRotation
		{
			get { return wheelLoaderControl.steeringJoint.transform.localRotation; }
		}

		public void SetBoomInput(float input)
		{
			wheelLoaderControl.boomInput = engine.IsWorking() && armEnabled ? input : 0;
		}

		public void SetBucketInput(float input)
		{
			// The bucket needs the engine working and both arm and bucket enabled, so with
			// ArmEnabled false the bucket input is 0 even when BucketEnabled is true.
			wheelLoaderControl.bucketInput = engine.IsWorking() && armEnabled && bucketEnabled ? input : 0;
		}

		public float BoomPosition
		{
			get { return wheelLoaderControl.boomPosition; }
		}

		public float BucketPosition
		{
			get { return wheelLoaderControl.bucketPosition; }
		}

		public bool ArmEnabled
		{
			get { return armEnabled; }
			set { armEnabled = value; }
		}

		public bool BucketEnabled
		{
			get { return bucketEnabled; }
			set { bucketEnabled = value; }
		}
	}
}
