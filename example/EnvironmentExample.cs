/*
 * Builds an environment scene in which the objects on the scene list start inactive. The
 * EnvironmentInstaller's settings are filled with inactive service objects, the Quarry scenery
 * gets three settings assets, and the launcher-side parameters are seeded before anything is
 * activated. After one frame, IEnvironmentService is resolved from the container and two
 * EnvironmentConfiguration values are applied in turn, five frames each. Each pass prints what
 * EnviroSky, the rain particles, QualitySettings, the lamp and the puddles show. Inactive adds an
 * object to the activation list only when a list is passed, so the EnviroSky and service objects
 * given null are never activated here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace Example
{
    /// <summary>
    /// The environment scene: a SceneContext with the services and environment installers, the
    /// EnviroSky and service prefabs, a scenery with its settings, a camera, a light set, puddles
    /// shown by the rain modifier and a hauler. The launcher sets the exercise parameters, then a
    /// configuration for night rain, then day.
    /// </summary>
    public static class EnvironmentExample
    {
        public static void Run()
        {
            EngineLoop.ClearScene();
            // Objects collected here are activated together in the loop near the end of the
            // method.
            var scene = new List<GameObject>();

            GameObject contextObject = Inactive("SceneContext", scene);
            var services = contextObject.AddComponent<ServicesInstaller>();
            var installer = contextObject.AddComponent<EnvironmentInstaller>();
            var context = contextObject.AddComponent<SceneContext>();
            // Both installers are added before the context is activated, the services installer
            // first.
            context.Installers.AddRange(new MonoInstaller[] { services, installer });

            var rainEffect = new GameObject("Rain Effect");
            // The main module is a struct accessor, but setting startLifetime on it still writes
            // through to this particle system.
            var main = rainEffect.AddComponent<ParticleSystem>().main;
            main.startLifetime = 1.5f;
            var rain = ScriptableObject.CreateInstance<EnviroWeatherPreset>();
            rain.Name = "Heavy Rain";
            rain.effectSystems.Add(new EnviroWeatherEffects { prefab = rainEffect });
            var clear = ScriptableObject.CreateInstance<EnviroWeatherPreset>();
            clear.Name = "Clear Sky";
            var enviroSky = Inactive("EnviroSky", null).AddComponent<EnviroSky>();
            // The rain preset is found again later by reference, through weatherPreset == rain, so
            // its position in this list does not matter to the printout.
            enviroSky.Weather.WeatherPresets.AddRange(new[] { clear, rain });

            // The settings object belongs to the installer, so the fields filled below are in
            // place when the context is activated.
            EnvironmentInstaller.Settings settings = installer.environmentSettings;
            settings._enviroSky = enviroSky.gameObject;
            settings.environmentService = Inactive("EnvironmentService", null);
            settings.environmentService.AddComponent<EnvironmentService>();
            settings.physicEnvironmentServicePrefab = Inactive("PhysicEnvironmentService", null).AddComponent<PhysicEnvironmentService>();
            settings.extendedGroundManagerPrefab = Inactive("GroundMaterials", null).AddComponent<ExtendedGroundMaterialManager>();

            var skySetting = ScriptableObject.CreateInstance<EnviroSkySetting>();
            // Only the SUNNY/NONE and RAINY/HIGH entries are set, and these match the two
            // configurations applied at the end.
            skySetting.Setting[new WeatherIntensityKey(TWeather.SUNNY, TIntensity.NONE)].WeatherPreset = clear;
            EnviroSkyModifier heavyRain = skySetting.Setting[new WeatherIntensityKey(TWeather.RAINY, TIntensity.HIGH)];
            heavyRain.WeatherPreset = rain;
            // This 0.2 is the light shaft intensity compared in the printout against
            // sky.lightshaftsSettings.intensity.
            heavyRain.LightShaftSettings.intensity = 0.2f;
            var daytime = new DaytimeModifier();
            // The loop below requests Night and then Day, so the Dusk hour of 19.5 is not
            // exercised by this example.
            daytime.Dictionary[TDaytime.Day] = new DaytimeValue { DaytimeHour = 13 };
            daytime.Dictionary[TDaytime.Dusk] = new DaytimeValue { DaytimeHour = 19.5f };
            daytime.Dictionary[TDaytime.Night] = new DaytimeValue { DaytimeHour = 23 };
            var environmentSetting = ScriptableObject.CreateInstance<EnvironmentSetting>();
            // The RAINY modifier is the same one given to the puddles and listed in the night
            // configuration's ActiveModifiers.
            environmentSetting.Modifiers.AddRange(new[] { daytime, new ModifierEnvironment(TModifiers.RAINY) });
            var shadowSetting = ScriptableObject.CreateInstance<ShadowSetting>();
            // Day is set to 150 m with four cascades and Night to 60 m with two. The printout
            // reads QualitySettings to show which was applied.
            shadowSetting.Setting[new ShadowKey(TDaytime.Day)].ShadowDistance = 150;
            shadowSetting.Setting[new ShadowKey(TDaytime.Day)].ShadowCascades = ShadowCascades.FourCascades;
            shadowSetting.Setting[new ShadowKey(TDaytime.Night)].ShadowDistance = 60;
            shadowSetting.Setting[new ShadowKey(TDaytime.Night)].ShadowCascades = ShadowCascades.TwoCascades;
            var scenery = Inactive("Quarry", scene).AddComponent<Scenery>();
            scenery.Settings.AddRange(new ScenerySetting[] { skySetting, environmentSetting, shadowSetting });

            GameObject cameraObject = Inactive("Camera", scene);
            // The camera sits at (0, 2, 0). The shelter's 10×4×10 box centred at (40, 2, 0) spans
            // x 35 to 45, so a straight-up ray from the camera does not hit it.
            cameraObject.transform.position = new Vector3(0, 2, 0);
            cameraObject.AddComponent<LogicCamera>();
            cameraObject.AddComponent<CameraPerceptionController>();
            GameObject shelter = Inactive("Shelter", scene);
            // The shelter carries the no-particle-zone tag, and the printout names the rain
            // trigger's first collider.
            shelter.tag = EnviroSkyManager.NoParticleZoneTag;
            shelter.AddComponent<BoxCollider>().size = new Vector3(10, 4, 10);
            shelter.transform.position = new Vector3(40, 2, 0);

            GameObject lightsObject = Inactive("Street Lights", scene);
            lightsObject.AddComponent<LightSetControllerByEnvironment>();
            var lightSet = new GameObject("Lamp Posts", typeof(LightSetController));
            lightSet.transform.SetParent(lightsObject.transform);
            var lamp = new GameObject("Lamp", typeof(Light)).GetComponent<Light>();
            lamp.transform.SetParent(lightSet.transform);
            lightsObject.SendMessage("Reset");
            var puddles = Inactive("Puddles", scene).AddComponent<ObjectsByEnv>();
            // _modifier is private, so it is set by reflection. If the field is renamed, GetField
            // returns null and SetValue throws.
            typeof(ObjectsByEnv).GetField("_modifier", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(puddles, TModifiers.RAINY);

            GameObject hauler = Inactive("Hauler", scene);
            hauler.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 8);
            hauler.AddComponent<VehiclePhysics.VehicleBase>();
            hauler.AddComponent<Vehicle>();

            // SCENARIO is written in both launcher tables with the value Quarry, the same name as
            // the scenery object.
            services.Context.OriginalExerciseParameteres["SCENARIO"] = "Quarry";
            var scenario = new SimParameter();
            scenario.Values.Add(new ExerciseParamValue { Value = "Quarry", DebugEnvironment = 0 });
            services.SimConfiguration.OriginalSimParametersDB.Parameters["SCENARIO"] = scenario;
            services.Modes.PlainConnectionMode = SMK_ConnectionMode.Orchestrator;

            // Activation comes only after every setting, parameter and component above is in
            // place.
            foreach (GameObject go in scene)
                go.SetActive(true);
            EngineLoop.RunFrame();
            var environment = context.Container.Resolve<IEnvironmentService>();
            Console.WriteLine($"Environment ready: {environment.IsServiceReady}; lamp on at start: {lamp.enabled}");

            // The Day pass supplies an empty modifier array, so RAINY is not in its
            // ActiveModifiers.
            foreach (var (time, weather, intensity, modifiers) in new[]
            {
                (TDaytime.Night, TWeather.RAINY, TIntensity.HIGH, new[] { TModifiers.RAINY }),
                (TDaytime.Day, TWeather.SUNNY, TIntensity.NONE, new TModifiers[0])
            })
            {
                // A new configuration is built on each pass, and its modifiers are added after
                // construction.
                var configuration = new EnvironmentConfiguration { CurrentDaytime = time, CurrentWeather = weather, CurrentIntensity = intensity };
                configuration.ActiveModifiers.AddRange(modifiers);
                environment.SetEnvironmentConfiguration(configuration);
                // Five frames run between applying the configuration and reading the results.
                EngineLoop.RunFrames(5);

                EnviroSky sky = EnviroSky.instance;
                // Find returns null if no weather prefab uses the rain preset, and the index would
                // then throw. effectSystems[0] is the first effect added from the rain preset.
                ParticleSystem particles = sky.Weather.WeatherPrefabs.Find(p => p.weatherPreset == rain).effectSystems[0];
                Console.WriteLine($"{time} {weather} {intensity}: EnviroSky at {sky.InternalTimeOfDay} h, weather '{sky.Weather.CurrentWeatherPreset.Name}', light shafts {sky.lightshaftsSettings.intensity}");
                Console.WriteLine($"  rain shown {particles.gameObject.activeInHierarchy}, no-rain zone '{particles.trigger.GetCollider(0).name}', VFX ahead of the hauler at {sky.EffectsHolder.transform.Find("VFX").localPosition}");
                Console.WriteLine($"  shadows {QualitySettings.shadowDistance} m with {QualitySettings.shadowCascades} cascades; lamp on {lamp.enabled}; puddles enabled {puddles.enabled}");
            }
        }

        /// <summary>
        /// Every object is made inactive, and it is recorded only when a list is given.
        /// </summary>
        static GameObject Inactive(string name, List<GameObject> scene)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            scene?.Add(go);
            return go;
        }
    }
}
