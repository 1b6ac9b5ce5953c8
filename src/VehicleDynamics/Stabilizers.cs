/*
 * Drives the left and right stabilizers through the physics StabilizersControl, writing 0 while
 * the engine is not working, and reports their positions. Instances come only from
 * CreateIfVehicleHasStabilizers, which returns null when the vehicle base has no such control, so
 * callers must check for null.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class Stabilizers : IStabilizers
	{
		public float LefttInput { get; private set; }
		public float RightInput { get; private set; }

		VehiclePhysics.Specialized.StabilizersControl stabilizersControl;
		IEngine engine;

		public static Stabilizers CreateIfVehicleHasStabilizers(Vehicle vehicle)
		{
			var scontrol = vehicle.VehicleBase.GetComponent< VehiclePhysics.Specialized.StabilizersControl>();
			if (scontrol != null)
			{
				var eng = vehicle.GetInteriorComponent<IEngine>();
				return new Stabilizers(scontrol, eng);
			}

			return null;
		}

		Stabilizers(VehiclePhysics.Specialized.StabilizersControl stabilizersControl, IEngine engine)
		{
			this.stabilizersControl = stabilizersControl;
			this.engine = engine;
		}

		public void SetLeftInput(float input)
		{
			LefttInput = engine.IsWorking() ? input : 0;
			stabilizersControl.leftInput = LefttInput;
		}

		public void SetRightInput(float input)
		{
			RightInput = engine.IsWorking() ? input : 0;
			stabilizersControl.rightInput = RightInput;
		}

		public float LeftPositionRatio
		{
			get { return stabilizersControl.leftPosition; }
		}

		public float RightPositionRatio
		{
			get { return stabilizersControl.rightPosition; }
		}

		public Vector3 LeftPosition
		{
			get { return stabilizersControl.leftStabilizer.joint.transform.position; }
		}

		public Vector3 RightPosition
		{
			get { return stabilizersControl.rightStabilizer.joint.transform.position; }
		}

		public bool IsMoving()
		{
			// A side is moving when its last accepted input points toward a limit not yet reached,
			// with ratios in 0..1; && binds tighter than ||. Example: input 1 at ratio 1 gives
			// false, and input -1 at ratio 0.4 gives true.
			bool mLeft = LefttInput > 0 && LeftPositionRatio < 1 || LefttInput < 0 && LeftPositionRatio > 0;
			bool mRight = RightInput > 0 && RightPositionRatio < 1 || RightInput < 0 && RightPositionRatio > 0;

			return mLeft || mRight;
		}
	}
}
