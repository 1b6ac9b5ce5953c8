namespace VehicleDynamics
{
	/// <summary>
	/// Gears of an automatic gearbox: neutral, drive and reverse.
	/// </summary>
	public enum GearboxAutomaticGear
	{
		N,
		D,
		R
	}
}
