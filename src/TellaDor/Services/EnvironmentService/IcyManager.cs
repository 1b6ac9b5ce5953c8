/*
 * Declares itself the manager of the ICY modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class IcyManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.ICY;
	}
}
