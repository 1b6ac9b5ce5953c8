using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The light icons of the DP dashboard.
    /// </summary>
    public class HDES_DP_Lights : MonoBehaviour, IHComponentDescriptor
    {
        public Image BeamLights;
        public Image CrossLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image Warning;
    }
}
