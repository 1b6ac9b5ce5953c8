namespace TellaDor.HUD
{
    /// <summary>
    /// A dashboard screen that initialises the panel handlers under it.
    /// </summary>
    public interface IHScreen
    {
    }
}
