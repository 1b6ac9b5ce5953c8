// Stand-in for Zenject's MonoInstaller (dependency injection; not served by any registry): a scene
// component that adds its bindings to the container of the SceneContext listing it.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();
    }
}
