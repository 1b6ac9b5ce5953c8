namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The physical side of the environment: the ground the vehicles drive on.
	/// </summary>
	public interface IPhysicEnvironmentService : IService
	{
	}
}
