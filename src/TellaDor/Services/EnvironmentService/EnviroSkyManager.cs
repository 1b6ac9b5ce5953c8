/*
 * Drives the EnviroSky weather asset from environment requests. The constructor wires readiness
 * callbacks and starts EnviroSkyReady, which waits for EnviroSky to load its weather prefabs. It
 * then reparents the sky objects, hooks up no-particle trigger zones, signals the bridge as ready
 * and starts a loop that keeps the VFX ahead of the vehicle. Daytime requests read hours from the
 * scenery's DaytimeModifier. Weather requests look up a preset by weather and intensity, then pass
 * it to the ceiling and modifier helpers and cache its particle lifetime for the position loop.
 */
using Perception;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    public class EnviroSkyManager : EnvironmentBridgeManager
    {
		private ICoroutineService _coroutineService;
		private VehicleDynamics.IVehicleService _vehicleService;
		private IAWSCameraService _cameraService;
		private TellaDor.SimulatorModes.ISimulatorModes _simulatorModes;

		/// <summary>
		/// Null until OnCameraServiceReady finds a perception controller; Dispose tests it before
		/// unsubscribing.
		/// </summary>
		private ICameraPerceptionController			_cameraPerceptionController;
		private EnviroSkyModifierManager			_enviroSkyModifierManager;
		private EnviroSkyCeilingManager				_enviroSkyCeilingManager;
		private EnviroSkySetting					_enviroSkySetting;
		private DaytimeModifier						_daytimeModifier;

		public const string	NoParticleZoneTag = "NO_WEATHER_PARTICLE_ZONE";
		/// <summary>
		/// Count of colliders written by the previous AddNoWeatherParticles call, used as the
		/// starting trigger slot for the next one.
		/// </summary>
		private int _colliderSize = 0;

		/// <summary>
		/// Static, so every instance shares the VFX child found in SetParent;
		/// UpdatePositionWithSpeed writes to it.
		/// </summary>
		private static Transform _vfxTransform;

		/// <summary>
		/// Start lifetime of the current preset's first effect; stays 0 until a preset with a
		/// prefab is applied, which keeps the VFX at the vehicle.
		/// </summary>
		private float _particleLifetime;

		[Inject]
        public EnviroSkyManager(
			ICoroutineService				coroutineService,
			TellaDor.Services.SceneryService.ISceneryService sceneryService,
			EnviroSky						enviroSky,
			VehicleDynamics.IVehicleService		vehicleService,
			TellaDor.SimulatorModes.ISimulatorModes simulatorModes,
			IAWSCameraService				cameraService) : base (sceneryService)
        {
			_coroutineService = coroutineService;
			_sceneryService = sceneryService;
			_vehicleService = vehicleService;
			_simulatorModes = simulatorModes;
			_cameraService = cameraService;

			_enviroSkyModifierManager = new EnviroSkyModifierManager();
			_enviroSkyCeilingManager = new EnviroSkyCeilingManager();

			// Without a coroutine service EnviroSkyReady never runs, so the bridge never reports
			// ready and weather Apply calls only log a warning.
			if (_coroutineService.IsNotNull())
			{
				_coroutineService.StartCoroutine(this, EnviroSkyReady());
			}

			// A service that is already ready will not raise OnServiceReady again, so the handler
			// is called directly here; otherwise it is subscribed for later.
			if (_sceneryService.IsServiceReady)
			{
				OnSceneryServiceReady(null);
			}
			else
			{
				_sceneryService.OnServiceReady += OnSceneryServiceReady;
			}

			if (_cameraService.IsServiceReady)
			{
				OnCameraServiceReady(null);
			}
			else
			{
				_cameraService.OnServiceReady += OnCameraServiceReady;
			}
		}

        public override void Dispose()
        {
			_sceneryService.OnServiceReady -= OnSceneryServiceReady;
			_cameraService.OnServiceReady -= OnCameraServiceReady;

			// The ceiling handler was only subscribed if a perception controller was found, so
			// there is nothing more to remove.
			if (_cameraPerceptionController == null) return;

			_cameraPerceptionController.OnCeilingChanged -= _enviroSkyCeilingManager.OnCeilingChanged;
		}

		private void OnCameraServiceReady(IService service)
		{
			// If the main logic camera has no perception controller, nothing is subscribed and
			// ceiling changes never reach the ceiling manager.
			if (_cameraService.MainLogicCamera.PerceptionController == null) return;

			_cameraPerceptionController = _cameraService.MainLogicCamera.PerceptionController;
			_cameraPerceptionController.OnCeilingChanged += _enviroSkyCeilingManager.OnCeilingChanged;
		}


		protected override void OnSceneryServiceReady(IService service)
        {
			// Apply(daytime) dereferences _daytimeModifier, so it must not be called before this
			// handler has run.
			_enviroSkySetting = _sceneryService.GetScenerySetting<EnviroSkySetting>();
			_sceneryService.GetScenerySetting<EnvironmentSetting>().GetModifier(EnvironmentParams.TModifiers.DAYTIME, out IModifierEnvironment daytimeModifier);
			_daytimeModifier = (DaytimeModifier)daytimeModifier;
		}

		private IEnumerator<float> EnviroSkyReady()
		{
			// Wait until EnviroSky is initialized
			while (EnviroSky.instance.Weather.WeatherPrefabs.Count == 0)
			{
				yield return CoroutineUtils.WaitForTheNextFrame();
			}

			// Reparenting, collider setup and the ready signal must happen before the position
			// loop, which uses _vfxTransform.
			SetParent(TransformParent);
			// Trigger colliders are added only once, from objects tagged NoParticleZoneTag that
			// exist at this moment.
			SetNoWeatherParticles();
			SetVehicleColliders();

			SendBridgeReady();

			_coroutineService.StartCoroutine(this, UpdatePositionWithSpeed());
		}

		/// <summary>
		/// Moves the effects holder, the volume light and the EnviroSky object under the given
		/// parent. It then caches the "VFX" child of the effects holder in the static
		/// _vfxTransform.
		/// </summary>
		private static void SetParent(Transform transform)
		{
			EnviroSky.instance.EffectsHolder.transform.SetParent(transform);
			EnviroSky.instance.directVolumeLight.gameObject.transform.SetParent(transform);
			EnviroSky.instance.gameObject.transform.SetParent(transform);

			_vfxTransform = TransformUtils.FindChildByName(EnviroSky.instance.EffectsHolder.transform, "VFX");
		}

		public void Apply(EnvironmentParams.TDaytime daytime, EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
		{
			Apply(daytime);
			Apply(weather, intensity);
		}

		public override void Apply(EnvironmentParams.TDaytime daytime)
		{
			float	daytimeHour = _daytimeModifier.Dictionary[daytime].DaytimeHour;
			EnviroSky.instance.SetInternalTimeOfDay(daytimeHour);
		}

		public override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
		{
			// Weather presets touch EnviroSky objects that exist only after EnviroSkyReady has
			// finished, so requests before that are dropped with a warning.
			if (IsBridgeReady == false)
			{
				Debug.LogWarning("El enviroSky aun no se ha inicializado. ");
				return;
			}

			WeatherIntensityKey key = new WeatherIntensityKey(weather, intensity);
			// The lookup uses the setting's WeatherIntensityKey comparer, so a freshly built key
			// matches a stored one with the same weather and intensity.
			if (_enviroSkySetting.Setting.TryGetValue(key, out EnviroSkyModifier preset))
			{
				_enviroSkyCeilingManager.CheckCeiling(preset.WeatherPreset);
				_enviroSkyModifierManager.Apply(preset);
				GetParticles(preset);
			}
			else
			{
				Debug.LogError($"No se ha encontrado definido el preset de enviroSky para la siguiente configuración {weather} {intensity}");
			}
		}

		private void SetNoWeatherParticles()
		{
			Collider[] noWeatherParticleZoneColliders = GameObject.FindGameObjectsWithTag(NoParticleZoneTag)
				.Select(gameObject => gameObject.GetComponent<Collider>())
				.ToArray();

			AddNoWeatherParticles(noWeatherParticleZoneColliders);
		}

		private void SetVehicleColliders()
		{
		}

		/// <summary>
		/// Enables the trigger module of every particle system in every weather prefab and places
		/// the colliders at slots offset by _colliderSize. For example, a first call with 3
		/// colliders fills slots 0 to 2 and records 3.
		/// </summary>
		private void AddNoWeatherParticles(Collider[] colliders)
		{
			foreach (EnviroWeatherPrefab effect in EnviroSky.instance.Weather.WeatherPrefabs)
			{
				foreach (ParticleSystem particle in effect.effectSystems)
				{
					ParticleSystem.TriggerModule module = particle.trigger;

					for (int i = 0; i < colliders.Length; i++)
					{
						module.SetCollider(i + _colliderSize, colliders[i]);
						module.enabled = true;
					}
				}
			}
			_colliderSize = colliders.Length;

		}

		/// <summary>
		/// Reads the constant start lifetime of the first particle system under the first effect
		/// prefab. If the preset has no effects or that prefab is null, the previous lifetime is
		/// kept.
		/// </summary>
		private void GetParticles(EnviroSkyModifier preset)
		{
			List<EnviroWeatherEffects> presetEffects = preset.WeatherPreset.effectSystems;

			if (presetEffects.Any() && presetEffects[0].prefab.IsNotNull())
			{
				_particleLifetime = presetEffects[0].prefab.GetComponentInChildren<ParticleSystem>().main.startLifetime.constant;
			}
		}

		private IEnumerator<float> UpdatePositionWithSpeed()
		{
			// The loop runs only while the connection mode is Orchestrator and exits on the first
			// check where it is not; nothing shown restarts it.
			while(_simulatorModes.PlainConnectionMode == SimulatorModes.SMK_ConnectionMode.Orchestrator)
			{
				// Set the position of the particle system with the speed of the vehicle
				float distance = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInMeterPerSecond() * _particleLifetime;
				// At 20 m/s with a 2 s lifetime, the VFX is placed 40 m along the vehicle's
				// forward vector, refreshed every 0.05 s.
				_vfxTransform.localPosition = distance * _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward;
				yield return CoroutineUtils.WaitForSeconds(0.05f);
			}

			yield break;
		}
	}
}
