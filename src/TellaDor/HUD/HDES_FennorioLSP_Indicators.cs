/*
 * Holds the Fennorio LSP indicator images, which HScreen passes at Start to the panel handler on
 * the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The indicator icons of the Fennorio LSP.
    /// </summary>
    public class HDES_FennorioLSP_Indicators : MonoBehaviour, IHComponentDescriptor
    {
        public Image ParkingBreak;
        public Image TurtleMode;
        public Image DeadMan;
        public Image Collision;
        public Image Warning;
        public Image HighTemperature;
        public Image EmptyBattery;
        public Image BatteryLevel;
    }
}
