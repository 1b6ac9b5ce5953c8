/*
 * Each time Update runs, sets forward and reverse speed limits on a diesel-electric controller
 * from the speed-control flag and the dumper's FloatingDump state. SetVehiclePhysics must run
 * first, and it also saves the controller's existing reverse limit.
 */
namespace VehicleDynamics
{
	public class SafetySpeedLimiter : ISafetySpeedLimiter, IVehiclePhysicsReliant
	{
		public float GetSpeedLimitWhenSpeedControlEnabled => maxSpeedWhenSpeedControlEnabled;
		public float GetSpeedLimitWhenSpeedControlDisabled => maxSpeedWhenSpeedControlDisabled;

		float reverseSpeed;
		public bool IsSpeedControlEnabled { get => isSpeedControlEnabled; set => isSpeedControlEnabled = value; }
		bool isSpeedControlEnabled;

		VehiclePhysics.Specialized.VPDieselElectricController VPvehicle;
		IDumper dumper;

		float maxSpeedWhenSpeedControlEnabled = 5f;
		float maxSpeedWhenSpeedControlDisabled = 10f;

		public SafetySpeedLimiter(IDumper _dumper)
		{
			dumper = _dumper;
		}

		public void Update()
		{
			if (isSpeedControlEnabled)
				VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;
			else
				VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlDisabled;

			// Without FloatingDump, the forward limit of 5 or 10 kph applies and reverse is
			// limited to 0. With it, the forward limit is switched off and the saved reverse limit
			// applies.
			if (!dumper.FloatingDump)
			{
				VPvehicle.forwardSpeedLimit = true;
				VPvehicle.reverseSpeedLimitKph = 0;
			}
			else
			{
				VPvehicle.forwardSpeedLimit = false;
				VPvehicle.reverseSpeedLimitKph = reverseSpeed;
			}
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			VPvehicle = (VehiclePhysics.Specialized.VPDieselElectricController) vehiclebase;
			VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;

			reverseSpeed = VPvehicle.reverseSpeedLimitKph;
		}
	}
}
