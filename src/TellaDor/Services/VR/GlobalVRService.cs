namespace TellaDor.Services.VR
{
    /// <summary>
    /// Holds whether the launcher started the exercise in VR.
    /// </summary>
    public class GlobalVRService : IGlobalVRService
    {
        public bool VRMode { get; set; }

        public bool IsVR()
        {
            return VRMode;
        }
    }
}
