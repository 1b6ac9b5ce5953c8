/*
 * Debug counterpart of EnvironmentComponents; like it, it declares no members.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class DebugEnvironmentComponents : IEnvironmentComponents
	{
	}
}
