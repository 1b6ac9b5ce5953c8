// Stand-in for Zenject's SceneContext (dependency injection; not served by any registry): on Awake
// it makes the scene's container, which binds itself; injects each installer and runs its
// InstallBindings in turn, so that an installer may take what the ones before it bound; then
// injects every MonoBehaviour of the scene, inactive ones too, but not the prefabs bound with
// FromPrefab, which are assets and not part of the scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            MonoBehaviour[] scene = FindObjectsOfType<MonoBehaviour>(true);
            Container = new DiContainer();
            Container.BindInstance(Container);
            foreach (MonoInstaller installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }

            List<GameObject> prefabs = Container.Prefabs();
            foreach (MonoBehaviour behaviour in scene)
            {
                if (behaviour == this || (behaviour is MonoInstaller installer && Installers.Contains(installer)))
                    continue;
                if (prefabs.Any(p => behaviour.transform.IsChildOf(p.transform)))
                    continue;
                Container.Inject(behaviour);
            }
        }
    }
}
