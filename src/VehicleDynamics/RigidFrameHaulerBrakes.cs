/*
 * Each time Update runs, copies four brake controls onto a diesel-electric controller, both as
 * switches and as scaled values on input channels 2 to 4.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
	public class RigidFrameHaulerBrakes : IRigidFrameHaulerBrakes, IVehiclePhysicsReliant
	{
		//Control
		public bool LoadDumpBrake { get; set; }
		public bool ParkingBrake { get; set; }
		public float ServiceBrake { get; set; }
		public float RetarderPedal { get; set; }

		VehiclePhysics.Specialized.VPDieselElectricController VPvehicle;

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			VPvehicle = (VehiclePhysics.Specialized.VPDieselElectricController) vehiclebase;
		}

		public void Update()
		{
			VPvehicle.loadDumpBrakeSwitch = LoadDumpBrake;
			VPvehicle.parkingBrakeSwitch = ParkingBrake;
			VPvehicle.data.Set(Channel.Input, 3, ParkingBrake ? 10000 : 0);
			VPvehicle.data.Set(Channel.Input, 4, Utils.Float2ODBII(ServiceBrake, 10000f));

			// Above 0.2 service brake, channel 2 gets a full 1.0 in place of RetarderPedal, so
			// pressing the service brake firmly also drives the retarder channel to its maximum.
			if (ServiceBrake <= 0.2f)
				VPvehicle.data.Set(Channel.Input, 2, Utils.Float2ODBII(RetarderPedal, 10000f));
			else
				VPvehicle.data.Set(Channel.Input, 2, Utils.Float2ODBII(1f, 10000f));
		}
	}
}
