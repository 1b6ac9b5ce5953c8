/*
 * Shows the auto speed mode (cruise, off or retarder) and the target speed, gated by the ignition
 * key and a start-up animation. IndicatorsAnimation watches IgnitionKey: leaving Off runs
 * InitialAnimation, which lights every element for two seconds and then draws the current mode,
 * and returning to Off hides everything and stops the animation. While the key is Off or the
 * animation runs, the mode and target-speed handlers change nothing visible, though the cached
 * speed-set flag and the target speed text still update. SetSpeedModeInPanel keeps a single mode
 * image lit by hiding whatever ActiveImage reports before lighting the new one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VehiclePhysics.Specialized;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class EH5000AutoSpeedModeHandler : TruckPanelHandler
    {
        private HDES_EH5000_AutoSpeedMode _descAutoSpeedMode;
        /// <summary>
        /// Copy of the IgnitionKey value, starting at Off; the handlers read it to decide whether
        /// the panel may change.
        /// </summary>
        private int _keyState = (int)IgnitionState.Off;
        bool _isEngineRunning;
        /// <summary>
        /// Set during the two-second start-up display; drawing handlers skip their work while it is
        /// true.
        /// </summary>
        bool _isInitialAnimation = false;
        /// <summary>
        /// Last IsSpeedSetActive value, read from the bus at start-up and cached on change; decides
        /// whether the target speed shows a number or 00.
        /// </summary>
        private bool _IsSpeedSetActive = false;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descAutoSpeedMode = GetComponent<HDES_EH5000_AutoSpeedMode>();
            base.InitializeComponent(screen, descriptor);

            _IsSpeedSetActive = GetValue<bool>(DataBusKey.IsSpeedSetActive, false);
        }

        protected override void InitDict()
        {
            base.InitDict();
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.AutoSpeedMode, SetSpeedModeInPanel);
            databus.SubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsSpeedSetActive);
            databus.SubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutoSpeedMode, SetSpeedModeInPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.IsSpeedSetActive, IsSpeedSetActive);
            databus.UnsubscribeOnChangeValue(DataBusKey.TargetSpeedInKmH, SetTargetSpeedInPanel);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            // Everything starts hidden until the ignition leaves Off.
            ForceDisplayIndicators(false);
        }

        /// <summary>
        /// Called with false when the start-up animation ends: hides the mode images and
        /// InitAnimDefault, redraws the current mode from the bus (0 when unset), shows the km/h
        /// labels and hides the target speed until its next change.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            // Each of these images is optional and skipped when unassigned.
            if(_descAutoSpeedMode.AutoCruise != null)
            {
            SetActive(_descAutoSpeedMode.AutoCruise, state);
            }

            if(_descAutoSpeedMode.Off != null)
            {
            SetActive(_descAutoSpeedMode.Off, state);
            }

            if (_descAutoSpeedMode.AutoRetard != null)
            {
                SetActive(_descAutoSpeedMode.AutoRetard, state);
            }

            if(_descAutoSpeedMode.InitAnimDefault != null)
            {
                _descAutoSpeedMode.InitAnimDefault.gameObject.SetActive(state);
            }
            SetSpeedModeInPanel(new DataBusObject(DataBusKey.AutoSpeedMode, GetValue<int>(DataBusKey.AutoSpeedMode, 0)));
        
            // The labels take the opposite of state, so they appear when the other elements are
            // hidden.
            foreach (Text im in _descAutoSpeedMode.KmPerHourIconsInPanel)
            {
                SetActive(im, !state);
            }

            if (_descAutoSpeedMode.TargetSpeed != null)
            {
                SetActive(_descAutoSpeedMode.TargetSpeed, state);
            }
        }

        /// <summary>
        /// Sets every element, including the km/h labels and the InitAnimDefault object, to one
        /// state; used to light all at start-up and clear all at ignition off.
        /// </summary>
        private void ForceDisplayIndicators(bool state)
        {
            if (_descAutoSpeedMode.AutoCruise != null)
            {
                SetActive(_descAutoSpeedMode.AutoCruise, state);
            }

            if(_descAutoSpeedMode.Off != null)
            {
            SetActive(_descAutoSpeedMode.Off, state);
            }

            if (_descAutoSpeedMode.AutoRetard != null)
            {
                SetActive(_descAutoSpeedMode.AutoRetard, state);
            }

            if (_descAutoSpeedMode.InitAnimDefault != null)
            {
                _descAutoSpeedMode.InitAnimDefault.gameObject.SetActive(state);
            }

            foreach (Text im in _descAutoSpeedMode.KmPerHourIconsInPanel)
            {
                SetActive(im, state);
            }

            if (_descAutoSpeedMode.TargetSpeed != null)
            {
                SetActive(_descAutoSpeedMode.TargetSpeed, state);
            }
        }

        /// <summary>
        /// Only crossings of Off matter: Off to any other state starts InitialAnimation, any state
        /// to Off hides everything, stops the coroutine and clears the flag, and a move between two
        /// non-Off states just updates _keyState. The coroutine is started by name because
        /// StopCoroutine(string) only stops coroutines started with a string.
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
        /// The flag is cleared before DisplayIndicators because SetSpeedModeInPanel inside it draws
        /// nothing while the flag is set; swapping the two lines would leave no mode image lit.
        /// </summary>
        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;

            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        void SetSpeedModeInPanel(DataBusObject dataBusObject)
        {
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                if (ActiveImage() != null)
                {
                    SetActive(ActiveImage(), false);
                }

                // The bus value is unboxed straight into the enum; a value matching none of the
                // three cases leaves every mode image hidden.
                switch ((VPDieselElectricController.AutoSpeedMode)dataBusObject.Value)
                {
                    case VPDieselElectricController.AutoSpeedMode.Cruise:
                        SetActive(_descAutoSpeedMode.AutoCruise, true);
                        break;

                    case VPDieselElectricController.AutoSpeedMode.Off:
                        SetActive(_descAutoSpeedMode.Off, true);
                        break;

                    case VPDieselElectricController.AutoSpeedMode.Retarder:
                        SetActive(_descAutoSpeedMode.AutoRetard, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Treats an image as lit when its colour alpha is exactly 1 and returns the first such
        /// image in the order Cruise, Off, Retarder, or null when none is lit.
        /// </summary>
        Image ActiveImage()
        {
            if (_descAutoSpeedMode.AutoCruise.color.a == 1)
            {
                return _descAutoSpeedMode.AutoCruise;
            }
            else if (_descAutoSpeedMode.Off.color.a == 1)
            {
                return _descAutoSpeedMode.Off;
            }
            else if (_descAutoSpeedMode.AutoRetard.color.a == 1)
            {
                return _descAutoSpeedMode.AutoRetard;
            }
            return null;
        }

        void setDefaultSpeedModeInPanel()
        {
            SetActive(_descAutoSpeedMode.AutoRetard, false);
            SetActive(_descAutoSpeedMode.Off, true);
            SetActive(_descAutoSpeedMode.AutoCruise, false);
        }

        /// <summary>
        /// Visibility is gated, but the text is written even while the panel is off or animating so
        /// it is current once shown: 37.8 km/h becomes "37", and "00" whenever speed set is
        /// inactive.
        /// </summary>
        void SetTargetSpeedInPanel(DataBusObject dataBusObject)
        {
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                SetActive(_descAutoSpeedMode.TargetSpeed, _IsSpeedSetActive);
            }
            _descAutoSpeedMode.TargetSpeed.text = _IsSpeedSetActive ? Mathf.FloorToInt((float)dataBusObject.Value).ToString() : "00";
        }

        /// <summary>
        /// Only toggles visibility; the text keeps whatever the last TargetSpeedInKmH change wrote,
        /// so it may read 00 until the next speed change.
        /// </summary>
        void IsSpeedSetActive(DataBusObject dataBusObject)
        {
            _IsSpeedSetActive = (bool)dataBusObject.Value;

            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                SetActive(_descAutoSpeedMode.TargetSpeed, _IsSpeedSetActive);
            }
        }
    }
}
