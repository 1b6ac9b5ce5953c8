/*
 * Declares no members; it implements IEnvironmentComponents with an empty body.
 */
namespace TellaDor.Services.EnvironmentService
{
	public class EnvironmentComponents : IEnvironmentComponents
	{
	}
}
