/*
 * Turns a group of light sets off by day and on for every other daytime. On injection it registers
 * with the orchestrator. On scene initialization it subscribes to environment changes and applies
 * the current daytime at once. It unsubscribes when the scene is finalized.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	public class LightSetControllerByEnvironment : MonoBehaviour, IInitializeInScene, IFinalizeInScene
	{
		private IEnvironmentService environmentService;

		[SerializeField] private LightSetController[] lightSetController;

		[Inject]
		private void Inject(IOrchestrator orchestrator, IEnvironmentService environmentService)
		{
			this.environmentService = environmentService;
			SubscribeToFlow(orchestrator);
		}

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeInitializeInScene(this);
			orchestrator.SubscribeFinalizeInScene(this);
		}

		public void InitializeInScene()
		{
			environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
			// Applied immediately because OnEnvConfiguration only reports later changes.
			ChangeLights(environmentService.EnvironmentConfig.CurrentDaytime);
		}

		public void FinalizeInScene()
		{
			environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
		}

		private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
		{
			ChangeLights(environmentConfiguration.CurrentDaytime);
		}

		/// <summary>
		/// Only TDaytime.Day turns the lights off; every other value turns them on.
		/// </summary>
		private void ChangeLights(EnvironmentParams.TDaytime daytime)
		{
			if (daytime == EnvironmentParams.TDaytime.Day)
			{
				TurnOff();
			}
			else
			{
				TurnOn();
			}
		}

		private void TurnOn()
		{
			foreach (LightSetController lightSetController in lightSetController)
			{
				lightSetController.TurnOn();
			}
		}

		private void TurnOff()
		{
			foreach (LightSetController lightSetController in lightSetController)
			{
				lightSetController.TurnOff();
			}
		}

		/// <summary>
		/// Reset is Unity's editor callback; it fills the array from child light sets, inactive
		/// ones included.
		/// </summary>
		private void Reset()
		{
			lightSetController = GetComponentsInChildren<LightSetController>(true);
		}
	}
}
