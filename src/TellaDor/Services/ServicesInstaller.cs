using TellaDor.Services.Infraction;
using VehicleDynamics;

namespace TellaDor.Services
{
    /// <summary>
    /// Binds the simulator's services that the scene's components inject.
    /// </summary>
    public class ServicesInstaller : SMKMonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<DataBus>().AsSingle();
            Container.Bind<ICoroutineService>().FromInstance(gameObject.AddComponent<CoroutineService>());
            Container.Bind<IInputService>().To<InputService>().AsSingle();
            Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
            Container.Bind<IVehicleService>().To<VehicleService>().AsSingle();
        }
    }
}
