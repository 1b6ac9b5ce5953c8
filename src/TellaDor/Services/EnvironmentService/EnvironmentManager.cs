using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Bridge of the scene's own environment objects; ready with the scenery.
	/// </summary>
	public class EnvironmentManager : EnvironmentBridgeManager
	{
		public EnvironmentManager(ISceneryService sceneryService) : base(sceneryService)
		{
		}
	}
}
