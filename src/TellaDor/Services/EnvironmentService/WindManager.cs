/*
 * Declares itself the manager of the WIND modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class WindManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.WIND;
	}
}
