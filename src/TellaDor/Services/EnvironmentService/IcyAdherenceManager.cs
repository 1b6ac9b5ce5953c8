/*
 * Declares itself the manager of the ICY_ADHERENCE modifier and holds no other state or behaviour.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class IcyAdherenceManager : IModifiersManager
	{
		public EnvironmentParams.TModifiers ModifierType => EnvironmentParams.TModifiers.ICY_ADHERENCE;
	}
}
