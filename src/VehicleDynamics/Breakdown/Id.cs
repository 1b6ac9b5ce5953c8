namespace VehicleDynamics.Breakdown
{
	/// <summary>
	/// The kinds of breakdown a vehicle may suffer.
	/// </summary>
	public enum Id
	{
		Overheating,
		BatteryOverheating,
		EmptyBatteryFailure
	}
}
