namespace VehicleDynamics
{
	/// <summary>
	/// Holds whether the dump body is in floating dump, as the cabin sets it.
	/// </summary>
	public class Dumper : IDumper
	{
		public bool FloatingDump { get; set; }
	}
}
