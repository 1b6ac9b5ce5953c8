using System;
using System.Collections.Generic;

namespace Assets.tellador.CommonTools.Utils
{
    /// <summary>
    /// A dictionary kept in assets; keys are compared by the comparer it is made with.
    /// </summary>
    [Serializable]
    public class SerializeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializeDictionary()
        {
        }

        public SerializeDictionary(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }
    }
}
