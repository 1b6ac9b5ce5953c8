/*
 * Declares itself the manager of the SUNNY modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class SunnyManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.SUNNY;
	}
}
