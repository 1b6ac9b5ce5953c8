using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
	/// <summary>
	/// Bridge of the camera's post-processing; ready with the scenery.
	/// </summary>
	public class PostProcessingManager : EnvironmentBridgeManager
	{
		public PostProcessingManager(ISceneryService sceneryService) : base(sceneryService)
		{
		}
	}
}
