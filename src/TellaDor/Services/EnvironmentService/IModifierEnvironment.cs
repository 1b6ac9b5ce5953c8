namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// A modifier of the environment as a scenery defines it.
	/// </summary>
	public interface IModifierEnvironment
	{
		EnvironmentParams.TModifiers ModifierType { get; }
	}
}
