// Stand-in for Zenject's PlaceholderFactory (dependency injection; not served by any registry):
// Create makes a new instance as its BindFactory binding says (a prefab copy, or a constructed
// object), injected by the container that bound it.
using System;

namespace Zenject
{
    public class PlaceholderFactory<TValue>
    {
        internal Func<TValue> Creator;

        public virtual TValue Create()
        {
            return Creator();
        }
    }
}
