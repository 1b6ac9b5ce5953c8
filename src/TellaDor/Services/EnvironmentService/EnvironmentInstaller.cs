/*
 * A Zenject installer that picks a full or debug environment service and binds it. It always
 * installs the physics environment. A SCENARIO exercise parameter can override the inspector's
 * environment type before binding. In the full setup it registers the bridge managers, the VR or
 * desktop EnviroSky prefab and the modifier managers for the environment service.
 */
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	public class EnvironmentInstaller : SMKMonoInstaller
	{
		[Inject] private IGlobalVRService _globalVrService;
		[Inject] private IConfiguration _configuration;
		[Inject] private IContextService _contextService;

		public Settings environmentSettings = new Settings();

		/// <summary>
		/// Prefab used for the full environment service when the type is Unity.
		/// </summary>
		private GameObject ManagerPrefab { get { return environmentSettings.environmentService; } }
		private GameObject DebugManagerPrefab { get { return environmentSettings.debugEnvironmentService; } }

		public override void InstallBindings()
		{
			InstallService();

			InstallPhysicEnvironment();
		}

		private void InstallService()
		{
			//The scenario is set in debug mode
			if (_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out string scene))
			{
				// First throws if no value of the SCENARIO parameter matches the requested scene,
				// so an unknown scenario stops installation here.
				ExerciseParamValue param = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values.First(x => x.Value.Equals(scene));

				if (param.DebugEnvironment.IsNotNull())
				{
					// A DebugEnvironment of 0 selects the full Unity service and any other value
					// selects the debug one. When DebugEnvironment is null, the inspector setting
					// is kept.
					environmentSettings.environmentType = param.DebugEnvironment.Equals(0) ?
						Settings.EnvironmentType.Unity : Settings.EnvironmentType.DebugUnity;
				}
			}

			// There is no default branch, so another EnvironmentType value installs no environment
			// service, while the physics environment is still installed.
			switch (environmentSettings.environmentType)
			{
				case Settings.EnvironmentType.Unity:
					InstallEnvironmentService();
					break;
				case Settings.EnvironmentType.DebugUnity:
					InstallDebugEnvironmentService();
					break;
			}
		}

		private void InstallEnvironmentService()
		{
			// The service comes from ManagerPrefab as one instance bound under all its interfaces.
			Container.BindAllInterfaces<EnvironmentService>().To<EnvironmentService>().FromPrefab(ManagerPrefab).AsSingle();
			Container.Bind<IEnvironmentComponents>().To<EnvironmentComponents>().AsSingle();

			// These bridge managers are injectable only into IEnvironmentService, which receives
			// them all as IEnvironmentBridgeManager.
			Container.Bind<IEnvironmentBridgeManager>().To<EnvironmentManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IEnvironmentBridgeManager>().To<EnviroSkyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

			// EnviroSky is built from either the desktop or the VR prefab and injected only into
			// EnviroSkyManager.
			if (!_globalVrService.IsVR())
			{
				Container.Bind<EnviroSky>().FromPrefab(environmentSettings._enviroSky).AsSingle().WhenInjectedInto<EnviroSkyManager>();
			}
			else
			{
				Container.Bind<EnviroSky>().FromPrefab(environmentSettings._enviroSkyVR).AsSingle().WhenInjectedInto<EnviroSkyManager>();
			}

			Container.Bind<IEnvironmentBridgeManager>().To<PostProcessingManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IEnvironmentBridgeManager>().To<ShadowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			// ShadowManager is also bound under IShadowManager so other code can reach its tunnel
			// toggles.
			Container.Bind<IShadowManager>().To<ShadowManager>().AsSingle();

			BindManagers();

			// The flag is copied from the product model before the Settings instance is bound, so
			// consumers injected with Settings see the product's value.
			environmentSettings.hasDeformableSurface = Configuration.ProductModel.HasDeformableSurface;
			Container.BindInstance(environmentSettings);
		}

		/// <summary>
		/// Registers one IModifiersManager per environment modifier, visible only to
		/// IEnvironmentService.
		/// </summary>
		private void BindManagers()
		{
			Container.Bind<IModifiersManager>().To<SunnyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<CloudyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<AquaplaningManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<DegradedAsphaltManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<FogManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<HailManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<IcyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<OilManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<RainyManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<SnowManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
			Container.Bind<IModifiersManager>().To<WindManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

			Container.Bind<IModifiersManager>().To<DaytimeManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();

			Container.Bind<IModifiersManager>().To<IcyAdherenceManager>().AsSingle().WhenInjectedInto<IEnvironmentService>();
		}

		/// <summary>
		/// The debug setup binds no bridge or modifier managers, only the debug service and its
		/// components.
		/// </summary>
		private void InstallDebugEnvironmentService()
		{
			Container.BindAllInterfaces<DebugEnvironmentService>().To<DebugEnvironmentService>().FromPrefab(DebugManagerPrefab).AsSingle();
			Container.Bind<IEnvironmentComponents>().To<DebugEnvironmentComponents>().AsSingle();
		}

		private void InstallPhysicEnvironment()
		{
			Debug.Log("Installing PhysicEnvironmentService");
			Container.BindAllInterfaces<PhysicEnvironmentService>().To<PhysicEnvironmentService>().FromPrefab(environmentSettings.physicEnvironmentServicePrefab).AsSingle();
			// The ground material factory builds from the extended ground prefab and is injectable
			// only into PhysicEnvironmentService.
			Container.BindFactory<VehicleDynamics.ExtendedGroundMaterialManager, PhysicEnvironmentService.GroundFactory>().FromPrefab(environmentSettings.extendedGroundManagerPrefab.gameObject).WhenInjectedInto<PhysicEnvironmentService>();
		}

		/// <summary>
		/// Inspector-serialized prefab references and options for the installer; the same instance
		/// is bound for injection in the full setup.
		/// </summary>
		[System.Serializable]
		public class Settings
		{
			public GameObject _enviroSky;
			public GameObject _enviroSkyVR;

			public GameObject _envEvents;

			public GameObject _deformableSurface;
			public bool hasDeformableSurface = false;

			public EnvironmentType environmentType;

			[Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
			public GameObject environmentService;

			[Tooltip("This prefab will be instantiated only if Prefab Environment is selected")]
			public GameObject debugEnvironmentService;

			public PhysicEnvironmentService physicEnvironmentServicePrefab;

			public VehicleDynamics.ExtendedGroundMaterialManager extendedGroundManagerPrefab;

			public enum EnvironmentType
			{ Unity, DebugUnity }
		}
	}
}
