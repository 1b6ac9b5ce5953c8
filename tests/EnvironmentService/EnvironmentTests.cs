/*
 * Tests the environment services as a loaded scene runs them. xUnit builds a fresh
 * EnvironmentScene for each test through the constructor, and each test sets launcher values and
 * calls Load, or LoadReady to also run the frame that readies the service. Configurations go
 * through the scene's Configure. Results are read back from the EnviroSky singleton,
 * QualitySettings, the lamp and the modifier-driven object, covering installer bindings, weather
 * and daytime, particle hiding, shadows, light sets and logging.
 */
using System;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Tests.EnvironmentService
{
    public class EnvironmentTests : SceneTest
    {
        readonly EnvironmentScene _scene;

        public EnvironmentTests()
        {
            _scene = new EnvironmentScene();
        }

        /// <summary>
        /// The rain preset's weather prefab inside the running sky, not the one the scene built;
        /// its first effect system is the rain particle system.
        /// </summary>
        ParticleSystem RainParticles => EnviroSky.instance.Weather.WeatherPrefabs.Single(p => p.weatherPreset == _scene.Rain).effectSystems[0];

        void LoadReady(SMK_ConnectionMode mode = SMK_ConnectionMode.Standalone)
        {
            _scene.Services.Modes.PlainConnectionMode = mode;
            _scene.Load();
            // The service is not ready straight after activation, only once a frame has run.
            Assert.False(_scene.Service.IsServiceReady);
            EngineLoop.RunFrame();
            Assert.True(_scene.Service.IsServiceReady);
        }

        [Theory]
        [InlineData(null, false, typeof(Services.EnvironmentService.EnvironmentService), "EnviroSky(Clone)")]
        [InlineData(0, true, typeof(Services.EnvironmentService.EnvironmentService), "EnviroSkyVR(Clone)")]
        [InlineData(1, false, typeof(DebugEnvironmentService), null)]
        public void Installer_BindsServiceByScenarioSkyByVRAndPhysicEnvironment(int? debugEnvironment, bool vr, Type service, string sky)
        {
            // A null or 0 DebugEnvironment binds the real service and 1 binds the debug one; VR
            // mode picks which sky prefab is cloned, and the debug case checks no sky.
            _scene.SetScenario(debugEnvironment);
            _scene.Services.GlobalVR.VRMode = vr;
            // A static flag set before Load; in the cases with a sky, the installer settings are
            // checked to carry it as true.
            ProductModel.HasDeformableSurface = true;
            _scene.Load();
            EngineLoop.RunFrame();

            Assert.IsType(service, _scene.Service);
            Assert.True(_scene.Service.IsServiceReady);
            Assert.True(_scene.Context.Container.Resolve<IPhysicEnvironmentService>().IsServiceReady);
            // The ground manager is searched for in the scene rather than resolved from the
            // container.
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ExtendedGroundMaterialManager>());
            if (sky != null)
            {
                Assert.Equal(sky, EnviroSky.instance.name);
                Assert.True(_scene.Context.Container.Resolve<EnvironmentInstaller.Settings>().hasDeformableSurface);
            }
        }

        [Theory]
        [InlineData(SMK_ConnectionMode.Orchestrator, 20f)]
        [InlineData(SMK_ConnectionMode.Standalone, 0f)]
        public void EnviroSky_TakesDaytimeWeatherZonesAndKeepsParticlesAheadOfVehicle(SMK_ConnectionMode mode, float ahead)
        {
            // Velocity is set before Load, so the vehicle is already moving along +Z when the sky
            // starts.
            _scene.Vehicle.velocity = new Vector3(0, 0, 10);
            LoadReady(mode);
            _scene.Configure(TDaytime.Night, TWeather.RAINY, TIntensity.MEDIUM);
            EngineLoop.RunFrames(5);

            EnviroSky sky = EnviroSky.instance;
            // Night maps to hour 23 in the scene's daytime modifier, and the 0.5 light shaft
            // intensity comes from the (RAINY, MEDIUM) entry.
            Assert.Equal(23f, sky.InternalTimeOfDay);
            Assert.Same(_scene.Rain, sky.Weather.CurrentWeatherPreset);
            Assert.Equal(0.5f, sky.lightshaftsSettings.intensity);
            Assert.True(RainParticles.gameObject.activeInHierarchy);
            Assert.True(RainParticles.trigger.enabled);
            // The scene's no-particle zone is the trigger's first collider.
            Assert.Same(_scene.Zone, RainParticles.trigger.GetCollider(0));
            Transform parent = ((Component)_scene.Service).transform;
            Assert.All(new[] { sky.transform, sky.EffectsHolder.transform, sky.directVolumeLight.transform }, t => Assert.Same(parent, t.parent));
            // In Orchestrator mode the effects sit 20 units ahead along the vehicle's motion,
            // while standalone leaves them at the holder's origin.
            Assert.Equal(new Vector3(0, 0, ahead), sky.EffectsHolder.transform.Find("VFX").localPosition);
        }

        [Fact]
        public void EnviroSky_HidesWeatherParticlesUnderCeiling()
        {
            LoadReady();
            _scene.Configure(TDaytime.Day, TWeather.RAINY, TIntensity.MEDIUM);
            var ceiling = new GameObject("Tunnel").AddComponent<BoxCollider>();
            // A box 10 units above the origin serves as the ceiling.
            ceiling.transform.position = new Vector3(0, 10, 0);
            EngineLoop.RunFrame();
            Assert.False(RainParticles.gameObject.activeSelf);

            _scene.Configure(TDaytime.Day, TWeather.SUNNY, TIntensity.NONE);
            // Switching the weather away and back while still under the ceiling does not bring the
            // rain back.
            _scene.Configure(TDaytime.Day, TWeather.RAINY, TIntensity.MEDIUM);
            Assert.False(RainParticles.gameObject.activeSelf);

            ceiling.transform.position = new Vector3(0, -10, 0);
            EngineLoop.RunFrame();
            // Once the box is below, the next frame shows the rain again.
            Assert.True(RainParticles.gameObject.activeInHierarchy);
        }

        [Fact]
        public void EnviroSky_DisposesWithAPerceptionControllerAddedAfterTheCameraWasReady()
        {
            // The controller is removed before Load and added back once the service is ready, so
            // the camera gets it only afterwards.
            UnityEngine.Object.DestroyImmediate(_scene.Camera.GetComponent<Perception.CameraPerceptionController>());
            LoadReady();
            _scene.Camera.AddComponent<Perception.CameraPerceptionController>();

            UnityEngine.Object.Destroy(((Component)_scene.Service).gameObject);
            // The test passes if destroying the service and running the frame raises nothing.
            EngineLoop.RunFrame();
        }

        [Fact]
        public void EnviroSky_OnlyLogsWeatherBeforeReadyAndUnknownPairs()
        {
            _scene.Load();
            // Before the first frame the daytime still applies (Dusk is hour 19), but the weather
            // is only logged and not set.
            _scene.Configure(TDaytime.Dusk, TWeather.RAINY, TIntensity.MEDIUM);
            Assert.Equal(19f, EnviroSky.instance.InternalTimeOfDay);
            Assert.Null(EnviroSky.instance.Weather.CurrentWeatherPreset);
            Assert.Contains(Logs, l => l.type == LogType.Warning && l.message.Contains("enviroSky aun no"));

            EngineLoop.RunFrame();
            // (SUNNY, HIGH) has no entry in the sky setting, so the preset stays null and exactly
            // one error is logged.
            _scene.Configure(TDaytime.Day, TWeather.SUNNY, TIntensity.HIGH);
            Assert.Null(EnviroSky.instance.Weather.CurrentWeatherPreset);
            Assert.Equal(1, Count(LogType.Error));
        }

        [Fact]
        public void EnviroSkySetting_HasOneEntryPerDefaultWeatherAndIntensityWithKeysEqualByValue()
        {
            var setting = ScriptableObject.CreateInstance<EnviroSkySetting>();

            // One entry for each intensity listed under each weather in IntensityDefault.
            Assert.Equal(EnvironmentConditions.IntensityDefault.Values.Sum(i => i.Count), setting.Setting.Count);
            foreach (var weather in EnvironmentConditions.IntensityDefault)
                Assert.All(weather.Value, intensity => Assert.True(setting.Setting.ContainsKey(new WeatherIntensityKey(weather.Key, intensity))));
            // CLOUDY MEDIUM and RAINY LOW share a hash yet stay two entries.
            Assert.NotSame(setting.Setting[new WeatherIntensityKey(TWeather.CLOUDY, TIntensity.MEDIUM)], setting.Setting[new WeatherIntensityKey(TWeather.RAINY, TIntensity.LOW)]);
            Assert.False(setting.Setting.ContainsKey(new WeatherIntensityKey(TWeather.SUNNY, TIntensity.HIGH)));
        }

        [Fact]
        public void ShadowManager_AppliesDaytimeAndTogglesTunnelDistance()
        {
            LoadReady();
            _scene.Configure(TDaytime.Night, TWeather.SUNNY, TIntensity.NONE);
            // Night's 60, its two cascades and its split come straight from the scene's shadow
            // setting.
            Assert.Equal((60f, 2, new Vector3(0.1f, 0.2f, 0.3f)), (QualitySettings.shadowDistance, QualitySettings.shadowCascades, QualitySettings.shadowCascade4Split));

            var shadows = _scene.Context.Container.Resolve<IShadowManager>();
            shadows.ToggleTunnelDistance();
            // In the tunnel the distance is 60 + 50 = 110, and a second toggle returns it to 60.
            Assert.Equal(110f, QualitySettings.shadowDistance);
            shadows.ToggleTunnelDistance();
            Assert.Equal(60f, QualitySettings.shadowDistance);
            shadows.ToggleTunnelDistance();
            // OutOfTunnel after a toggle also brings back 60.
            shadows.OutOfTunnel();
            Assert.Equal(60f, QualitySettings.shadowDistance);

            _scene.Configure(TDaytime.Day, TWeather.SUNNY, TIntensity.NONE);
            // Day's entry leaves cascades at 0.
            Assert.Equal((150f, 0), (QualitySettings.shadowDistance, QualitySettings.shadowCascades));
        }

        [Fact]
        public void ShadowManager_OnlyLogsAMissingSetting()
        {
            _scene.Scenery.Settings.RemoveAll(s => s is ShadowSetting);
            // A known distance is set first, so the check below shows nothing changed it.
            QualitySettings.shadowDistance = 7;
            LoadReady();
            _scene.Configure(TDaytime.Night, TWeather.SUNNY, TIntensity.NONE);

            Assert.Equal(7f, QualitySettings.shadowDistance);
            Assert.Contains(Logs, l => l.type == LogType.Warning && l.message.Contains("ShadowSetting"));
        }

        [Theory]
        [InlineData(TDaytime.Day, false)]
        [InlineData(TDaytime.Dusk, true)]
        [InlineData(TDaytime.Night, true)]
        public void LightSets_OnForEveryDaytimeButDay(TDaytime daytime, bool on)
        {
            LoadReady();
            // The lamp starts off after load.
            Assert.False(_scene.Light.enabled);

            // Night first turns the lamp on, so the Day case shows it being switched off again.
            _scene.Configure(TDaytime.Night, TWeather.SUNNY, TIntensity.NONE);
            _scene.Configure(daytime, TWeather.SUNNY, TIntensity.NONE);
            Assert.Equal(on, _scene.Light.enabled);
        }

        [Fact]
        public void ObjectsByEnv_EnabledAndDisabledWithItsModifier()
        {
            LoadReady();
            _scene.Configure(TDaytime.Day, TWeather.RAINY, TIntensity.MEDIUM, TModifiers.RAINY);
            // Dropping the RAINY modifier disables the object.
            _scene.Configure(TDaytime.Day, TWeather.SUNNY, TIntensity.NONE);
            Assert.False(_scene.ObjectByEnv.enabled);

            // RAINY among other modifiers is enough to enable it again.
            _scene.Configure(TDaytime.Day, TWeather.RAINY, TIntensity.MEDIUM, TModifiers.FOG, TModifiers.RAINY);
            Assert.True(_scene.ObjectByEnv.enabled);
        }

        [Fact]
        public void ObjectsByEnv_FollowsTheModifiersOfAConfigurationSetAgain()
        {
            LoadReady();
            // The same configuration object is sent twice; the second call must reflect its
            // changed modifier list.
            var configuration = new EnvironmentConfiguration();
            configuration.ActiveModifiers.Add(TModifiers.RAINY);
            _scene.Service.SetEnvironmentConfiguration(configuration);
            Assert.True(_scene.ObjectByEnv.enabled);

            configuration.ActiveModifiers.Remove(TModifiers.RAINY);
            _scene.Service.SetEnvironmentConfiguration(configuration);
            Assert.False(_scene.ObjectByEnv.enabled);
        }
    }
}
