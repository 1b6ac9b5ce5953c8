using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Base of the simulator's scene installers.
    /// </summary>
    public abstract class SMKMonoInstaller : MonoInstaller
    {
    }
}
