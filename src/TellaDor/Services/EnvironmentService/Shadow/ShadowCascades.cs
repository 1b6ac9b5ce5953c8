namespace TellaDor.Services.EnvironmentService.Shadow
{
	/// <summary>
	/// The number of shadow cascades, as the quality settings take it.
	/// </summary>
	public enum ShadowCascades
	{
		NoCascades = 0,
		TwoCascades = 2,
		FourCascades = 4
	}
}
