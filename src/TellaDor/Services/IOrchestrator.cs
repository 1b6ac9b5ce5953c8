namespace TellaDor.Services
{
    /// <summary>
    /// Calls its subscribers when the scene starts and when it ends.
    /// </summary>
    public interface IOrchestrator
    {
        void SubscribeInitializeInScene(IInitializeInScene subscriber);

        void SubscribeFinalizeInScene(IFinalizeInScene subscriber);
    }
}
