using System;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Sets the environment of the exercise and tells who follows it what changed.
	/// </summary>
	public interface IEnvironmentService : IService
	{
		IEnvironmentConfiguration EnvironmentConfig { get; }

		event Action<IModifierEnvironment> OnModifierEnabled;
		event Action<IModifierEnvironment> OnModifierDisabled;
		event Action<IEnvironmentConfiguration> OnEnvConfiguration;

		void SetEnvironmentConfiguration(IEnvironmentConfiguration configuration);
	}
}
