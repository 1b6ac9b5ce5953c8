/*
 * Lets EnvironmentService raise the AQUAPLANING modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class AquaplaningManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.AQUAPLANING;
	}
}
