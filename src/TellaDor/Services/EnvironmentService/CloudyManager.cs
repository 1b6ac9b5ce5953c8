/*
 * Lets EnvironmentService raise the CLOUDY modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class CloudyManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.CLOUDY;
	}
}
