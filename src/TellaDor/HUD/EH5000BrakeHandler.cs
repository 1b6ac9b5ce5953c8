/*
 * Shows the parking brake, load dump brake and maximum-retarder indicators, each optional, gated
 * on the ignition key with a two-second start-up animation. InitDict, SubscribeToBus and
 * UnsubscribeToBus use the same null checks, so a key reaches ApplyOnPanel only if its image was
 * registered. Handbrake and load-dump changes go through ApplyOnPanel, while the retarder pedal
 * goes to RetarderIconUpdate, which lights its icon only at full pedal. Changes that arrive during
 * the animation are dropped, but DisplayIndicators re-reads the bus when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class EH5000BrakeHandler : TruckPanelHandler
    {
        private HDES_EH5000_Brakes _descBrakes;
        /// <summary>
        /// Copy of the IgnitionKey value; drawing is allowed only while it is not Off and no
        /// animation runs.
        /// </summary>
        private int _keyState = (int)IgnitionState.Off;

        /// <summary>
        /// Written by IsEngineRunning; protected so subclasses can read it.
        /// </summary>
        protected bool _isEngineRunning;
        bool _isInitialAnimation = false;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descBrakes = GetComponent<HDES_EH5000_Brakes>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();

            if (_descBrakes.LoadDumpBrake != null)
            {
                AddSprite(DataBusKey.LoadDumpBrake, _descBrakes.LoadDumpBrake);
            }

            if (_descBrakes.ParkingBrake != null)
            {
                AddSprite(DataBusKey.HandBrake, _descBrakes.ParkingBrake);
            }

            if(_descBrakes.MaxRetarderLevel != null)
            {
                // The retarder image is registered under RetarderPedal, but its updates come from
                // RetarderIconUpdate rather than ApplyOnPanel.
                AddSprite(DataBusKey.RetarderPedal, _descBrakes.MaxRetarderLevel);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);

            if (_descBrakes.ParkingBrake != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            }

            if (_descBrakes.LoadDumpBrake != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.LoadDumpBrake, ApplyOnPanel);
            }

            if (_descBrakes.MaxRetarderLevel != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.RetarderPedal, RetarderIconUpdate);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);

            if (_descBrakes.ParkingBrake != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            }

            if (_descBrakes.LoadDumpBrake != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.LoadDumpBrake, ApplyOnPanel);
            }

            if (_descBrakes.MaxRetarderLevel != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.RetarderPedal, RetarderIconUpdate);
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Every image listed under the incoming key follows the boolean value; Value must be a
        /// bool or the cast throws.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                foreach (Image im in sprites[dataBusObject.Id])
                {
                    SetActive(im, (bool)dataBusObject.Value);
                }
            }
        }

        /// <summary>
        /// Called with false when the animation ends; state is only the fallback for unset brake
        /// keys, and the retarder image shows only when the pedal reads exactly 1, with unset
        /// counting as 0.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            if (_descBrakes.ParkingBrake != null)
            {
                SetActive(_descBrakes.ParkingBrake,
                GetValue<bool>(DataBusKey.HandBrake, state));
            }
            if (_descBrakes.LoadDumpBrake != null)
            {
                SetActive(_descBrakes.LoadDumpBrake,
                    GetValue<bool>(DataBusKey.LoadDumpBrake, state));
            }

            if (_descBrakes.MaxRetarderLevel != null)
            {
                bool activeGameObject = GetValue<float>(DataBusKey.RetarderPedal, 0F) == 1;
                SetActive(_descBrakes.MaxRetarderLevel, activeGameObject);
            }
        }

        private void ForceDisplayIndicators(bool state)
        {
            if (_descBrakes.ParkingBrake != null)
            {
                SetActive(_descBrakes.ParkingBrake, state);
            }

            if (_descBrakes.LoadDumpBrake != null)
            {
                SetActive(_descBrakes.LoadDumpBrake, state);
            }

            if (_descBrakes.MaxRetarderLevel != null)
            {
                SetActive(_descBrakes.MaxRetarderLevel, state);
            }
        }
        /// <summary>
        /// Acts only when the key crosses Off: leaving Off starts InitialAnimation by name so
        /// StopCoroutine(string) can stop it, and returning to Off hides every image, stops it and
        /// clears the flag.
        /// </summary>
        void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            if (_keyState == (int)IgnitionState.Off)
            {
                _keyState = (int)dataBusObject.Value;

                if (_keyState != (int)IgnitionState.Off)
                {
                    StartCoroutine("InitialAnimation", 2f);
                }
            }
            else if (_keyState != (int)IgnitionState.Off)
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
        /// DisplayIndicators runs here before the flag is cleared, which works because it sets the
        /// images directly and is not gated by the flag.
        /// </summary>
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;

            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);

            _isInitialAnimation = false;
        }

        protected virtual void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        void RetarderIconUpdate(DataBusObject dataBusObject)
        {
            // The is float test drops payloads of any other type; the icon lights only at exactly
            // 1, so 0.99 leaves it off.
            if (dataBusObject.Value is float && _keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                SetActive(_descBrakes.MaxRetarderLevel, (float)dataBusObject.Value == 1);
            }
        }
    }
}
