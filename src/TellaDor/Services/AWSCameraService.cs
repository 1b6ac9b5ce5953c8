using System;

namespace TellaDor.Services
{
    /// <summary>
    /// The first logic camera that wakes becomes the main one.
    /// </summary>
    public class AWSCameraService : IAWSCameraService
    {
        public LogicCamera MainLogicCamera { get; private set; }

        public bool IsServiceReady => MainLogicCamera != null;

        public event Action<IService> OnServiceReady;

        public void SetMainLogicCamera(LogicCamera camera)
        {
            if (IsServiceReady)
                return;

            MainLogicCamera = camera;
            OnServiceReady?.Invoke(this);
        }
    }
}
