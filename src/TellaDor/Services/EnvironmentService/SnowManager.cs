/*
 * Declares itself the manager of the SNOW modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class SnowManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.SNOW;
	}
}
