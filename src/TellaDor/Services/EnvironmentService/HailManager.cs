/*
 * Lets EnvironmentService raise the HAIL modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class HailManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.HAIL;
	}
}
