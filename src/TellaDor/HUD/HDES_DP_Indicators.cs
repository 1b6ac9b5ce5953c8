using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The bars and the retarder icon of the DP gauges.
    /// </summary>
    public class HDES_DP_Indicators : MonoBehaviour, IHComponentDescriptor
    {
        public BarDescriptor FuelBar;
        public BarDescriptor WaterTemperatureBar;
        public BarDescriptor ConverterOilTemperatureBar;
        public BarDescriptor HydraulicOilTemperatureBar;
        public BarDescriptor Retarder;
        public BarDescriptor RetarderOilTemperature;
        public Image RetarderIcon;
    }
}
