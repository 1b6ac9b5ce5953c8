namespace TellaDor.Services.SceneryService
{
    /// <summary>
    /// The settings of the scenery the exercise runs in; ready once the scenery is loaded.
    /// </summary>
    public interface ISceneryService : IService
    {
        /// <summary>
        /// The scenery's setting of that type, or null when it has none.
        /// </summary>
        T GetScenerySetting<T>() where T : ScenerySetting;

        void SetScenery(Scenery scenery);
    }
}
