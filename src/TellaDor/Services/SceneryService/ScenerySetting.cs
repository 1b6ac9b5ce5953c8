using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// An asset of settings that a scenery brings.
    /// </summary>
    public class ScenerySetting : ScriptableObject
    {
    }
}
