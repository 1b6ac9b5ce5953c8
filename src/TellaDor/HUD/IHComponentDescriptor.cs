namespace TellaDor.HUD
{
    /// <summary>
    /// The images and texts of one panel, set in the scene next to the panel's handler.
    /// </summary>
    public interface IHComponentDescriptor
    {
    }
}
