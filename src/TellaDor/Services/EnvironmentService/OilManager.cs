/*
 * Declares itself the manager of the OIL modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class OilManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.OIL;
	}
}
