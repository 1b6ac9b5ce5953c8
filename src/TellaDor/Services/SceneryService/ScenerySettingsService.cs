using System;
using System.Linq;

namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// The first scenery that wakes is the one whose settings are served.
    /// </summary>
    public class ScenerySettingsService : ISceneryService
    {
        private Scenery _scenery;

        public bool IsServiceReady => _scenery != null;

        public event Action<IService> OnServiceReady;

        public T GetScenerySetting<T>() where T : ScenerySetting
        {
            return _scenery.Settings.OfType<T>().FirstOrDefault();
        }

        public void SetScenery(Scenery scenery)
        {
            if (IsServiceReady)
                return;

            _scenery = scenery;
            OnServiceReady?.Invoke(this);
        }
    }
}
