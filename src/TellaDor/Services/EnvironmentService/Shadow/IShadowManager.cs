namespace TellaDor.Services.EnvironmentService.Shadow
{
	/// <summary>
	/// The shadow distance inside and out of tunnels.
	/// </summary>
	public interface IShadowManager
	{
		void ToggleTunnelDistance();

		void OutOfTunnel();
	}
}
