using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The brake icons of the EH5000; each may be left empty.
    /// </summary>
    public class HDES_EH5000_Brakes : MonoBehaviour, IHComponentDescriptor
    {
        public Image ParkingBrake;
        public Image LoadDumpBrake;
        public Image MaxRetarderLevel;
    }
}
