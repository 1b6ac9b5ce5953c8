using UnityEngine;

namespace TellaDor.Services
{
    public static class TransformUtils
    {
        /// <summary>
        /// The first transform of that name under parent, at any depth (depth first), or null.
        /// </summary>
        public static Transform FindChildByName(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                    return child;
                Transform found = FindChildByName(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
