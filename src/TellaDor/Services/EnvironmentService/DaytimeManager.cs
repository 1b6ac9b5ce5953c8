/*
 * Lets EnvironmentService raise the DAYTIME modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class DaytimeManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.DAYTIME;
	}
}
