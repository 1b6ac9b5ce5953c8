namespace VehicleDynamics.Breakdown
{
	/// <summary>
	/// A breakdown of a vehicle, broken down until it is repaired.
	/// </summary>
	public class Breakdown
	{
		public Breakdown(Id id, bool isBrokenDown)
		{
			Id = id;
			IsBrokenDown = isBrokenDown;
		}

		public Id Id { get; }

		public bool IsBrokenDown { get; set; }
	}
}
