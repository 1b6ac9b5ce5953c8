/*
 * Lets EnvironmentService raise the DEGRADED_ASPHALT modifier when a configuration toggles it.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class DegradedAsphaltManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.DEGRADED_ASPHALT;
	}
}
