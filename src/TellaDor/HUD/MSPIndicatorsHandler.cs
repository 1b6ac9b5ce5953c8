using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>
    /// Gauges of the MSP dashboards. Turning the key on runs a two-second light test that shows
    /// every bar, then the indications; turning it off hides them and cancels the test.
    /// </summary>
    public abstract class MSPIndicatorsHandler : TruckPanelHandler
    {
        /// <summary>
        /// -1 means ignition off; any other key position counts as on.
        /// </summary>
        protected int _keyState = (int)IgnitionState.Off;
        protected bool _isInitialAnimation;

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
        }

        protected abstract void DisplayIndications(bool state);

        protected abstract void ForceDisplayIndicators(bool state);

        protected void EnableBar(Image[] barComponents, bool state)
        {
            foreach (Image im in barComponents)
            {
                SetActive(im, state);
            }
        }

        protected void DrawBar(DataBusObject dataBusObject, BarDescriptor bar)
        {
            DrawBarFakeValues((float)dataBusObject.Value, bar);
        }

        /// <summary>
        /// Lights each segment whose lower end the value passes: min 0, max 100 and 5 segments
        /// light segments 0 to 2 for 50 and none for 0. Skipped while the key is off or the light
        /// test runs.
        /// </summary>
        protected void DrawBarFakeValues(float value, BarDescriptor bar)
        {
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                for (var i = 0; i < bar.BarComponents.Length; i++)
                {
                    SetActive(bar.BarComponents[i],
                        value > (bar.MaxValue - bar.MinValue) / bar.BarComponents.Length * i + bar.MinValue);
                }
            }
        }

        private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == (int)IgnitionState.Off)
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState != (int)IgnitionState.Off)
                {
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState == (int)IgnitionState.Off)
                {
                    ForceDisplayIndicators(false);
                    StopCoroutine("InitialAnimation");
                    _isInitialAnimation = false;
                }
            }
        }

        /// <summary>
        /// The flag is cleared before DisplayIndications, whose draws are skipped during the test.
        /// </summary>
        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;

            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndications(false);
        }
    }
}
