using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The wheel mode icons and the rotation dial of the Fennorio LSP.
    /// </summary>
    public class HDES_FennorioLSP_WheelModeInfo : MonoBehaviour, IHComponentDescriptor
    {
        public Image Wheel180Forward;
        public Image Wheel180Reverse;
        public Image Wheel360;
        public Image RotationDial;
    }
}
