using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The environment service with no bridges: ready at once, it keeps each configuration and
	/// tells it, and shows nothing.
	/// </summary>
	public class DebugEnvironmentService : MonoBehaviour, IEnvironmentService
	{
		public bool IsServiceReady => true;
		public IEnvironmentConfiguration EnvironmentConfig { get; private set; } = new EnvironmentConfiguration();

		public event Action<IService> OnServiceReady;
		public event Action<IModifierEnvironment> OnModifierEnabled;
		public event Action<IModifierEnvironment> OnModifierDisabled;
		public event Action<IEnvironmentConfiguration> OnEnvConfiguration;

		public void SetEnvironmentConfiguration(IEnvironmentConfiguration configuration)
		{
			EnvironmentConfig = configuration;
			OnEnvConfiguration?.Invoke(configuration);
		}
	}
}
