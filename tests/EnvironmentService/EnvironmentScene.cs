/*
 * Builds the environment test scene in one go. A SceneContext holds the services and environment
 * installers, alongside inactive prefabs for the sky, the services and the ground manager. Weather
 * presets and a Scenery carrying sky, environment and shadow settings come next. Then come the
 * camera, zone, lights, modifier-driven object and vehicle that the services act on. Objects made
 * through Create are recorded so Load can activate them in creation order, SceneContext first,
 * while prefabs skip that list and stay inactive. Tests set the scenario and launcher values, call
 * Load, then drive the service through Configure.
 */
using System.Collections.Generic;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Tests.EnvironmentService
{
    /// <summary>
    /// An environment scene as Unity loads one: a SceneContext with both installers, the prefabs
    /// they bind (kept inactive), a scenery with its settings, a camera, a no-weather zone, a light
    /// set, an object by modifier and a vehicle, all built inactive. The launcher's values are set
    /// on the services installer before Load.
    /// </summary>
    public class EnvironmentScene
    {
        public readonly ServicesInstaller Services;
        public readonly EnvironmentInstaller Installer;
        public readonly SceneContext Context;
        public readonly Scenery Scenery;
        public readonly EnviroWeatherPreset Rain;
        public readonly GameObject Camera;
        public readonly BoxCollider Zone;
        public readonly Light Light;
        public readonly ObjectsByEnv ObjectByEnv;
        public readonly Rigidbody Vehicle;
        /// <summary>
        /// Objects that Load activates, in the order Create made them.
        /// </summary>
        readonly List<GameObject> _sceneObjects = new List<GameObject>();

        public EnvironmentScene()
        {
            GameObject context = Create("SceneContext");
            Services = context.AddComponent<ServicesInstaller>();
            Installer = context.AddComponent<EnvironmentInstaller>();
            Context = context.AddComponent<SceneContext>();
            // Installers are listed services first, then environment.
            Context.Installers.Add(Services);
            Context.Installers.Add(Installer);

            var rainEffect = new GameObject("Rain Effect");
            // The effect object is not recorded by Create, so Load never touches it; its particle
            // system gives rain a 2 second start lifetime.
            var main = rainEffect.AddComponent<ParticleSystem>().main;
            main.startLifetime = 2f;
            Rain = Preset("Rain", rainEffect);
            // Sunny has no effect system, so only Rain produces particles.
            EnviroWeatherPreset sunny = Preset("Sunny", null);

            EnvironmentInstaller.Settings settings = Installer.environmentSettings;
            settings._enviroSky = Prefab<EnviroSky>("EnviroSky").gameObject;
            settings._enviroSkyVR = Prefab<EnviroSky>("EnviroSkyVR").gameObject;
            foreach (GameObject prefab in new[] { settings._enviroSky, settings._enviroSkyVR })
                prefab.GetComponent<EnviroSky>().Weather.WeatherPresets.AddRange(new[] { sunny, Rain });
            settings.environmentService = Prefab<TellaDor.Services.EnvironmentService.EnvironmentService>("EnvironmentService").gameObject;
            settings.debugEnvironmentService = Prefab<DebugEnvironmentService>("DebugEnvironmentService").gameObject;
            settings.physicEnvironmentServicePrefab = Prefab<PhysicEnvironmentService>("PhysicEnvironmentService");
            settings.extendedGroundManagerPrefab = Prefab<ExtendedGroundMaterialManager>("GroundManager");

            var sky = ScriptableObject.CreateInstance<EnviroSkySetting>();
            // Only (SUNNY, NONE) and (RAINY, MEDIUM) get presets here; other pairs keep what the
            // setting starts with.
            sky.Setting[new WeatherIntensityKey(TWeather.SUNNY, TIntensity.NONE)].WeatherPreset = sunny;
            EnviroSkyModifier rain = sky.Setting[new WeatherIntensityKey(TWeather.RAINY, TIntensity.MEDIUM)];
            rain.WeatherPreset = Rain;
            rain.LightShaftSettings.intensity = 0.5f;
            var daytime = new DaytimeModifier();
            // These hours come back as the sky's time of day: Day 12, Dusk 19, Night 23.
            daytime.Dictionary[TDaytime.Day] = new DaytimeValue { DaytimeHour = 12 };
            daytime.Dictionary[TDaytime.Dusk] = new DaytimeValue { DaytimeHour = 19 };
            daytime.Dictionary[TDaytime.Night] = new DaytimeValue { DaytimeHour = 23 };
            var environment = ScriptableObject.CreateInstance<EnvironmentSetting>();
            environment.Modifiers.AddRange(new[] { daytime, new ModifierEnvironment(TModifiers.RAINY) });
            var shadow = ScriptableObject.CreateInstance<ShadowSetting>();
            // The tests see a tunnel toggle take Night's 60 to 110.
            shadow.TunnelDistanceMultiplier = 50;
            // Day sets only a distance, while Night also sets two cascades and a split.
            shadow.Setting[new ShadowKey(TDaytime.Day)].ShadowDistance = 150;
            ShadowValue night = shadow.Setting[new ShadowKey(TDaytime.Night)];
            night.ShadowDistance = 60;
            night.ShadowCascades = ShadowCascades.TwoCascades;
            night.ShadowCascade4Split = new Vector3(0.1f, 0.2f, 0.3f);
            Scenery = Create("Scenery").AddComponent<Scenery>();
            Scenery.Settings.AddRange(new ScenerySetting[] { sky, environment, shadow });

            Camera = Create("Camera");
            Camera.AddComponent<LogicCamera>();
            Camera.AddComponent<CameraPerceptionController>();
            Zone = Create("Zone").AddComponent<BoxCollider>();
            // The tag marks the box as a no-particle zone, placed at x 100, away from the origin.
            Zone.tag = EnviroSkyManager.NoParticleZoneTag;
            Zone.transform.position = new Vector3(100, 0, 0);

            GameObject lights = Create("Lights");
            lights.AddComponent<LightSetControllerByEnvironment>();
            var set = new GameObject("Set", typeof(LightSetController));
            set.transform.SetParent(lights.transform);
            Light = new GameObject("Lamp", typeof(Light)).GetComponent<Light>();
            Light.transform.SetParent(set.transform);
            // The Reset message goes to the lights object before it is active, with the set and
            // the lamp already parented under it.
            lights.SendMessage("Reset");

            ObjectByEnv = Create("Puddles").AddComponent<ObjectsByEnv>();
            // The modifier field is private, so reflection sets it to RAINY, the modifier the
            // tests toggle to enable and disable this object.
            typeof(ObjectsByEnv).GetField("_modifier", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ObjectByEnv, TModifiers.RAINY);

            GameObject vehicle = Create("Vehicle");
            Vehicle = vehicle.AddComponent<Rigidbody>();
            vehicle.AddComponent<VehiclePhysics.VehicleBase>();
            vehicle.AddComponent<Vehicle>();
        }

        /// <summary>
        /// The launcher's scenario: its DebugEnvironment value in the parameter table.
        /// </summary>
        public void SetScenario(int? debugEnvironment)
        {
            // Both tables need the SCENARIO key: the exercise parameters name the scenario, and
            // the sim parameter database holds its value with the DebugEnvironment to use; tests
            // pass null, 0 or 1.
            Services.Context.OriginalExerciseParameteres["SCENARIO"] = "Quarry";
            var scenario = new SimParameter();
            scenario.Values.Add(new ExerciseParamValue { Value = "Quarry", DebugEnvironment = debugEnvironment });
            Services.SimConfiguration.OriginalSimParametersDB.Parameters["SCENARIO"] = scenario;
        }

        /// <summary>
        /// Activates the SceneContext, then the rest of the scene (not the prefabs).
        /// </summary>
        public void Load()
        {
            // The SceneContext is the first recorded object, so it activates and installs before
            // the scenery, camera and the rest.
            foreach (GameObject go in _sceneObjects)
                go.SetActive(true);
        }

        /// <summary>
        /// Resolved from the container on each read, so it can only be used once the SceneContext
        /// has been activated.
        /// </summary>
        public IEnvironmentService Service => Context.Container.Resolve<IEnvironmentService>();

        public void Configure(TDaytime daytime, TWeather weather, TIntensity intensity, params TModifiers[] modifiers)
        {
            // A new configuration on each call, with the given modifiers as the only active ones.
            var configuration = new EnvironmentConfiguration { CurrentDaytime = daytime, CurrentWeather = weather, CurrentIntensity = intensity };
            configuration.ActiveModifiers.AddRange(modifiers);
            Service.SetEnvironmentConfiguration(configuration);
        }

        GameObject Create(string name)
        {
            // Built inactive and recorded, so nothing on it runs until Load.
            var go = new GameObject(name);
            go.SetActive(false);
            _sceneObjects.Add(go);
            return go;
        }

        static T Prefab<T>(string name) where T : Component
        {
            // Not recorded, so the prefab stays inactive for the installers to clone.
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static EnviroWeatherPreset Preset(string name, GameObject effect)
        {
            var preset = ScriptableObject.CreateInstance<EnviroWeatherPreset>();
            preset.Name = name;
            // A null effect leaves the preset with no effect systems.
            if (effect != null)
                preset.effectSystems.Add(new EnviroWeatherEffects { prefab = effect });
            return preset;
        }
    }
}
