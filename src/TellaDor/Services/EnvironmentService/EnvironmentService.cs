/*
 * Pushes daytime, weather and intensity from each configuration to every injected bridge. It then
 * compares each modifier manager's type with the previous active set, raises an enable or disable
 * event for changed types the scenery defines, and last raises OnEnvConfiguration.
 * SetEnvironmentConfiguration and OnDestroy read the injected lists, so Inject must run before
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Applies each configuration to every bridge and raises the modifiers that change; ready once
	/// every bridge is. The bridges parent what they show under this object.
	/// </summary>
	public class EnvironmentService : MonoBehaviour, IEnvironmentService
	{
		private List<IEnvironmentBridgeManager> _bridgeManagers;
		private List<IModifiersManager> _modifiersManagers;
		private ISceneryService _sceneryService;
		private List<EnvironmentParams.TModifiers> _activeModifiers = new List<EnvironmentParams.TModifiers>();

		public bool IsServiceReady { get; private set; }
		public IEnvironmentConfiguration EnvironmentConfig { get; private set; } = new EnvironmentConfiguration();

		public event Action<IService> OnServiceReady;
		public event Action<IModifierEnvironment> OnModifierEnabled;
		public event Action<IModifierEnvironment> OnModifierDisabled;
		public event Action<IEnvironmentConfiguration> OnEnvConfiguration;

		[Inject]
		private void Inject(List<IEnvironmentBridgeManager> bridgeManagers, List<IModifiersManager> modifiersManagers, ISceneryService sceneryService)
		{
			_bridgeManagers = bridgeManagers;
			_modifiersManagers = modifiersManagers;
			_sceneryService = sceneryService;

			foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
			{
				bridgeManager.TransformParent = transform;
				bridgeManager.OnBridgeReady += OnBridgeReady;
			}
			// The direct call makes the service ready when there are no bridges, since All is true
			// on an empty list, or when every bridge was already ready.
			OnBridgeReady();
		}

		private void OnBridgeReady()
		{
			// The IsServiceReady check keeps OnServiceReady from being raised twice when several
			// bridges report.
			if (IsServiceReady || !_bridgeManagers.All(bridgeManager => bridgeManager.IsBridgeReady))
				return;

			IsServiceReady = true;
			OnServiceReady?.Invoke(this);
		}

		public void SetEnvironmentConfiguration(IEnvironmentConfiguration configuration)
		{
			List<EnvironmentParams.TModifiers> previous = _activeModifiers;
			// A copy is kept so that later edits to the configuration's list cannot change what
			// the next call compares against.
			_activeModifiers = new List<EnvironmentParams.TModifiers>(configuration.ActiveModifiers);
			EnvironmentConfig = configuration;

			foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
			{
				bridgeManager.Apply(configuration.CurrentDaytime);
				bridgeManager.Apply(configuration.CurrentWeather, configuration.CurrentIntensity);
			}

			foreach (IModifiersManager modifiersManager in _modifiersManagers)
			{
				EnvironmentParams.TModifiers type = modifiersManager.ModifierType;
				bool active = configuration.ActiveModifiers.Contains(type);
				// Only a change counts. With previous [FOG] and new [FOG, RAINY], FOG is skipped,
				// and RAINY raises OnModifierEnabled only if the scenery's EnvironmentSetting
				// defines it; a type the scenery lacks raises nothing.
				if (active == previous.Contains(type)
					|| !_sceneryService.GetScenerySetting<EnvironmentSetting>().GetModifier(type, out IModifierEnvironment modifier))
				{
					continue;
				}

				if (active)
				{
					OnModifierEnabled?.Invoke(modifier);
				}
				else
				{
					OnModifierDisabled?.Invoke(modifier);
				}
			}

			OnEnvConfiguration?.Invoke(configuration);
		}

		private void OnDestroy()
		{
			foreach (IEnvironmentBridgeManager bridgeManager in _bridgeManagers)
			{
				bridgeManager.Dispose();
			}
		}
	}
}
