using System;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// A bar gauge: its segments from the lowest up, and the values at its two ends.
    /// </summary>
    [Serializable]
    public class BarDescriptor
    {
        public Image[] BarComponents;
        public float MinValue;
        public float MaxValue;
    }
}
