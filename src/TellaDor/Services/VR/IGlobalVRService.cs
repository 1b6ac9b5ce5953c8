namespace TellaDor.Services.VR
{
    /// <summary>
    /// Whether the exercise runs on a VR headset.
    /// </summary>
    public interface IGlobalVRService
    {
        bool IsVR();
    }
}
