namespace VehicleDynamics
{
	/// <summary>
	/// Vehicle component whose RabbitTurtleControl.Mode is read through CurrentMode and changed
	/// through SetMode.
	/// </summary>
	public interface IRabbitTurtleControl : IComponent
	{
		RabbitTurtleControl.Mode CurrentMode { get; }

		void SetMode(RabbitTurtleControl.Mode newMode);
	}
}
