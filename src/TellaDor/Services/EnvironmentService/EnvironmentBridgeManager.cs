/*
 * Base of the environment bridges, whose readiness EnvironmentService waits on. An override of
 * OnSceneryServiceReady that skips the base call must call SendBridgeReady itself, or the bridge
 * never reports ready.
 */
using System;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Runs OnSceneryServiceReady once the scenery is ready; by default the bridge is ready then.
	/// A bridge applies only what it overrides.
	/// </summary>
	public abstract class EnvironmentBridgeManager : IEnvironmentBridgeManager
	{
		protected ISceneryService _sceneryService;

		public bool IsBridgeReady { get; private set; }
		public Transform TransformParent { get; set; }

		public event Action OnBridgeReady;

		protected EnvironmentBridgeManager(ISceneryService sceneryService)
		{
			_sceneryService = sceneryService;

			// Checking first covers a scenery service that was ready before this bridge was built.
			if (_sceneryService.IsServiceReady)
			{
				// This runs inside the base constructor, so an override runs before the body of
				// the derived constructor.
				OnSceneryServiceReady(_sceneryService);
			}
			else
			{
				_sceneryService.OnServiceReady += OnSceneryServiceReady;
			}
		}

		protected virtual void OnSceneryServiceReady(IService service)
		{
			SendBridgeReady();
		}

		protected void SendBridgeReady()
		{
			IsBridgeReady = true;
			OnBridgeReady?.Invoke();
		}

		public virtual void Apply(EnvironmentParams.TDaytime daytime)
		{
		}

		public virtual void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
		{
		}

		public virtual void Dispose()
		{
			_sceneryService.OnServiceReady -= OnSceneryServiceReady;
		}
	}
}
