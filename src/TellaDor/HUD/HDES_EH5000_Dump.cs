using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The dump body icons of the EH5000.
    /// </summary>
    public class HDES_EH5000_Dump : MonoBehaviour, IHComponentDescriptor
    {
        public Image HoistLightDumpNotFloating;
        public Image DumpUp;
    }
}
