namespace VehicleDynamics
{
	/// <summary>
	/// Hauler brake controls; Vehicle adds one to each VPDieselElectricController and updates it
	/// every frame.
	/// </summary>
	public interface IRigidFrameHaulerBrakes : IComponent
	{
		bool LoadDumpBrake { get; set; }
		bool ParkingBrake { get; set; }
		float ServiceBrake { get; set; }
		float RetarderPedal { get; set; }
	}
}
