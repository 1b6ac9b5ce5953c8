/*
 * Exposes the physics retarder's maxTorque and peakTorque for reading and writing once
 * SetVehiclePhysics has looked the retarder up by type. Check HasSettings first, because the
 * torque properties need both the retarder and its settings to be non-null.
 */
namespace VehicleDynamics
{
	public class Retarder : IRetarder, IInternalObjectReliant, IVehiclePhysicsReliant
	{
		public bool HasSettings => retarder != null && retarder.settings != null;

		public float MaxTorque
		{
			get { return retarder.settings.maxTorque; }
			set { retarder.settings.maxTorque = value; }
		}

		public float PeakTorque
		{
			get { return retarder.settings.peakTorque; }
			set { retarder.settings.peakTorque = value; }
		}

		VehiclePhysics.Retarder retarder;
		VehiclePhysics.VehicleBase vehicle;

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
		{
			vehicle = v;
			GetInternalObject();
		}

		public void GetInternalObject()
		{
			retarder = (VehiclePhysics.Retarder)vehicle.GetInternalObject(typeof(VehiclePhysics.Retarder));
		}
	}
}
