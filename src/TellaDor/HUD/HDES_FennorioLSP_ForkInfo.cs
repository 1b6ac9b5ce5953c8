using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The speed and lift gauges of the Fennorio LSP: icons, bars, masks and texts.
    /// </summary>
    public class HDES_FennorioLSP_ForkInfo : MonoBehaviour, IHComponentDescriptor
    {
        public Image SpeedIcon;
        public Image LifterIcon;
        public Image SpeedBar;
        public Image LifterBar;
        public Image SpeedMask;
        public Image LifterMask;
        public Image MassMask;
        public Image MilimetersMask;
        public Text MassText;
        public Text LiftText;
    }
}
