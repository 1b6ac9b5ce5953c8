using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    /// <summary>
    /// Light icons of the MSP dashboards, with the same two-second light test on ignition as the
    /// gauges. Bus changes and blinkers are ignored while the key is off or the test runs.
    /// </summary>
    public abstract class MSPLightsHandler : TruckPanelHandler
    {
        /// <summary>
        /// Seconds of one on and off cycle of a blinker icon.
        /// </summary>
        private const float BlinkPeriod = 1f;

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

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        protected abstract void DisplayIndicators(bool state);

        protected abstract void ForceDisplayIndicators(bool state);

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                base.ApplyOnPanel(dataBusObject);
            }
        }

        /// <summary>
        /// Each blinker icon is lit in the first half of every period while its bus key is on.
        /// </summary>
        protected void CheckBlinkers(Image leftBlinker, Image rightBlinker)
        {
            if (_keyState == (int)IgnitionState.Off || _isInitialAnimation)
            {
                return;
            }

            bool lit = Mathf.Repeat(Time.time, BlinkPeriod) < BlinkPeriod / 2;
            SetActive(leftBlinker, lit && GetValue<bool>(DataBusKey.LeftBlinkerLights, false));
            SetActive(rightBlinker, lit && GetValue<bool>(DataBusKey.RightBlinkerLights, false));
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

        private IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;

            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }
    }
}
