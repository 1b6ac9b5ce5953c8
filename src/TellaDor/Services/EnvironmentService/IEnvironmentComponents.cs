namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The components of the environment that is installed, full or debug.
	/// </summary>
	public interface IEnvironmentComponents
	{
	}
}
