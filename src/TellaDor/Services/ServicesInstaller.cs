/*
 * Zenject installer that binds each service interface for injection into the scene's components.
 * AsSingle bindings share one instance made by the container; CoroutineService and Orchestrator
 * are added as components on this installer's GameObject so Unity sends them its messages; the
 * public fields are bound as the very objects they hold.
 */
using TellaDor.Configuration;
using TellaDor.Services.Infraction;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using VehicleDynamics;

namespace TellaDor.Services
{
    /// <summary>
    /// Binds the simulator's services that the scene's components inject.
    /// </summary>
    public class ServicesInstaller : SMKMonoInstaller
    {
        /// <summary>
        /// What the launcher of the exercise sets before the scene loads.
        /// </summary>
        public ContextService Context = new ContextService();
        /// <summary>
        /// Bound FromInstance below, so whatever is stored in these fields before binding is the
        /// object every consumer receives.
        /// </summary>
        public ConfigurationService SimConfiguration = new ConfigurationService();
        public SimulatorModesService Modes = new SimulatorModesService();
        public GlobalVRService GlobalVR = new GlobalVRService();

        public override void InstallBindings()
        {
            // Bound to its own type, not to an interface, so consumers inject DataBus directly.
            Container.Bind<DataBus>().AsSingle();
            // AddComponent runs while the bindings are being installed, so the component already
            // exists when anything is injected and lives as long as this GameObject.
            Container.Bind<ICoroutineService>().FromInstance(gameObject.AddComponent<CoroutineService>());
            Container.Bind<IInputService>().To<InputService>().AsSingle();
            Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
            Container.Bind<IVehicleService>().To<VehicleService>().AsSingle();
            // A component rather than a plain object, because its subscribers are called from
            // Unity's Start and OnDestroy.
            Container.Bind<IOrchestrator>().FromInstance(gameObject.AddComponent<Orchestrator>());
            Container.Bind<IAWSCameraService>().To<AWSCameraService>().AsSingle();
            Container.Bind<ISceneryService>().To<ScenerySettingsService>().AsSingle();
            Container.Bind<IContextService>().FromInstance(Context);
            Container.Bind<IConfiguration>().FromInstance(SimConfiguration);
            Container.Bind<ISimulatorModes>().FromInstance(Modes);
            Container.Bind<IGlobalVRService>().FromInstance(GlobalVR);
        }
    }
}
