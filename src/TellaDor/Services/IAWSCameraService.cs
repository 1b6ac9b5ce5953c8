namespace TellaDor.Services
{
    /// <summary>
    /// Knows the main logic camera of the scene; ready once it has one.
    /// </summary>
    public interface IAWSCameraService : IService
    {
        LogicCamera MainLogicCamera { get; }

        void SetMainLogicCamera(LogicCamera camera);
    }
}
