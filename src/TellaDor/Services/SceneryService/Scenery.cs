using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// The root of a scenery with the settings it brings; hands itself to the scenery service when
    /// it wakes.
    /// </summary>
    public class Scenery : MonoBehaviour
    {
        [Inject] private ISceneryService _sceneryService;

        public List<ScenerySetting> Settings = new List<ScenerySetting>();

        private void Awake()
        {
            _sceneryService.SetScenery(this);
        }
    }
}
