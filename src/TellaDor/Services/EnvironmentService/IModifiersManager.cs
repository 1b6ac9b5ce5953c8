namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Handles one modifier of the environment: the environment service raises its changes.
	/// </summary>
	public interface IModifiersManager
	{
		EnvironmentParams.TModifiers ModifierType { get; }
	}
}
