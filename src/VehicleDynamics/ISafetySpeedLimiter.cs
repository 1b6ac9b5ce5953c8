namespace VehicleDynamics
{
	/// <summary>
	/// Two speed limits, one for speed control on and one for off, with the switch between them.
	/// </summary>
	public interface ISafetySpeedLimiter : IComponent
	{
		float GetSpeedLimitWhenSpeedControlEnabled { get; }
		float GetSpeedLimitWhenSpeedControlDisabled { get; }
		bool IsSpeedControlEnabled { get; set; }
	}
}
