namespace VehicleDynamics
{
	/// <summary>
	/// Positions of the ignition key; the data bus carries them as ints.
	/// </summary>
	public enum IgnitionState
	{
		Off = -1
	}
}
