using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The auto speed mode icons, the target speed and its km/h labels of the EH5000.
    /// </summary>
    public class HDES_EH5000_AutoSpeedMode : MonoBehaviour, IHComponentDescriptor
    {
        public Image AutoCruise;
        public Image Off;
        public Image AutoRetard;
        public Image InitAnimDefault;
        public Text[] KmPerHourIconsInPanel;
        public Text TargetSpeed;
    }
}
