/*
 * Lets EnvironmentService raise the FOG modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class FogManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.FOG;
	}
}
