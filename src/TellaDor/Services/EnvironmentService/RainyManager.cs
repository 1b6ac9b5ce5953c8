/*
 * Declares itself the manager of the RAINY modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class RainyManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.RAINY;
	}
}
