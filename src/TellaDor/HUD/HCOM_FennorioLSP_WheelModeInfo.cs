/*
 * Drives the wheel-mode panel of the truck HUD. A rotation dial follows the steering angle from
 * the data bus, and the 180-forward, 180-reverse and 360 icons reflect the wheel mode combined
 * with the automatic gear. The dial is turned by deltas rather than set absolutely, and gear
 * changes between D and R add 180-degree flips on top, so the stored angle and previous gear are
 * state that later updates depend on. Starting the engine runs a three-second check that lights
 * every icon and then redraws them from bus values; stopping it hides them and cancels the check.
 * Ignition is stored only to gate that forced display and ApplyOnPanel.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using UnityEngine;
    using VehicleDynamics;
    using TellaDor.Services;

    public class HCOM_FennorioLSP_WheelModeInfo : TruckPanelHandler
    {
        #region Private Fields

        private bool _isEngineRunning;

        private IgnitionState _keyState;

        private HDES_FennorioLSP_WheelModeInfo _descWheelInfo;

        /// <summary>
        /// Last gear seen as D or R; N never overwrites it, so the flip logic compares against the
        /// last driving direction.
        /// </summary>
        private GearboxAutomaticGear _previousGear;

        /// <summary>
        /// Only z is used: the last steering angle applied to the dial, which turns the next update
        /// into a delta.
        /// </summary>
        private Vector3 _wheelIconRotation;

        /// <summary>
        /// Handle of the startup check, so an engine stop can cancel it.
        /// </summary>
        private IEnumerator<float> _coroutine;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Defaults are key Off, angle 0 and previous gear N, so the first switch to R causes a
        /// flip.
        /// </summary>
        public HCOM_FennorioLSP_WheelModeInfo()
        {
            _keyState = IgnitionState.Off;
            _wheelIconRotation = Vector3.zero;
            _previousGear = GearboxAutomaticGear.N;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descWheelInfo = GetComponent<HDES_FennorioLSP_WheelModeInfo>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.MotionWheelCurrentAngle, HandleRotation);
            databus.SubscribeOnChangeValue(DataBusKey.FLWheelMode, HandleWheelModeChanged);
            databus.SubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticGear);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.MotionWheelCurrentAngle, HandleRotation);
            databus.UnsubscribeOnChangeValue(DataBusKey.FLWheelMode, HandleWheelModeChanged);
            databus.UnsubscribeOnChangeValue(DataBusKey.AutomaticGear, HandleAutomaticGear);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        private void HandleRotation(DataBusObject obj)
        {
            var oldAngle = _wheelIconRotation.z;
            // Example: stored 10 and new 25 give a delta of 15, so the dial is rotated by -15
            // about its forward axis and 25 is stored. The 180-degree flips below do not change
            // the stored value, so they persist as an offset.
            var val = (float)obj.Value - oldAngle;

            _wheelIconRotation.z = (float)obj.Value;
            _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, -val);
        }

        private void HandleAutomaticGear(DataBusObject obj)
        {
            // The gear arrives as a number and is cast through int to the enum; gears other than
            // N, D and R leave everything unchanged.
            var val = (GearboxAutomaticGear)(int)obj.Value;

            switch (val)
            {
                case GearboxAutomaticGear.N:
                    // Neutral hides the dial but leaves _previousGear as it was.
                    SetActive(_descWheelInfo.RotationDial, false);
                    break;

                case GearboxAutomaticGear.D:
                    SetActive(_descWheelInfo.Wheel180Forward, _isEngineRunning);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.RotationDial, _isEngineRunning);
                    // Flips only when coming from R. For example, R then N then D still flips
                    // because N did not overwrite R, while D then N then D does not.
                    if (_previousGear == GearboxAutomaticGear.R)
                    {
                        _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, 180);
                    }

                    _previousGear = val;
                    break;

                case GearboxAutomaticGear.R:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, _isEngineRunning);
                    SetActive(_descWheelInfo.RotationDial, _isEngineRunning);
                    // Flips when coming from D, or from N when no driving gear has been seen yet
                    // (the initial value), so the dial faces the other way in reverse.
                    if (_previousGear == GearboxAutomaticGear.D || _previousGear == GearboxAutomaticGear.N)
                    {
                        _descWheelInfo.RotationDial.rectTransform.Rotate(Vector3.forward, 180);
                    }

                    _previousGear = val;
                    break;
            }
        }

        private void HandleWheelModeChanged(DataBusObject obj)
        {
            var val = (LateralForkliftWheelMode)(int)obj.Value;

            switch (val)
            {
                case LateralForkliftWheelMode.Mode_Standard:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.Wheel360, false);
                    break;

                case LateralForkliftWheelMode.Mode_180:
                    SetActive(_descWheelInfo.Wheel360, false);
                    // Mode 180 picks the forward or reverse icon from the current bus gear, with N
                    // as the fallback; in N neither 180 icon is changed.
                    if (GetValue<GearboxAutomaticGear>(DataBusKey.AutomaticGear, GearboxAutomaticGear.N) == GearboxAutomaticGear.D)
                    {
                        SetActive(_descWheelInfo.Wheel180Forward, _isEngineRunning);
                        SetActive(_descWheelInfo.Wheel180Reverse, false);
                    }
                    else if (GetValue<GearboxAutomaticGear>(DataBusKey.AutomaticGear, GearboxAutomaticGear.N) == GearboxAutomaticGear.R)
                    {
                        SetActive(_descWheelInfo.Wheel180Forward, false);
                        SetActive(_descWheelInfo.Wheel180Reverse, _isEngineRunning);
                    }
                    break;

                case LateralForkliftWheelMode.Mode_360:
                    SetActive(_descWheelInfo.Wheel180Forward, false);
                    SetActive(_descWheelInfo.Wheel180Reverse, false);
                    SetActive(_descWheelInfo.Wheel360, _isEngineRunning);
                    break;
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        private IEnumerator<float> InitialCheck(float seconds)
        {
            //show all the indicator icons for the duration of the coroutine
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool show)
        {
            var gear = GetValue<GearboxAutomaticGear>(DataBusKey.AutomaticGear, GearboxAutomaticGear.N);
            var mode = GetValue<LateralForkliftWheelMode>(DataBusKey.FLWheelMode, LateralForkliftWheelMode.Mode_Standard);

            // With show false this redraws from bus state: the dial shows whenever the gear is not
            // N, the 180 icons follow mode and direction, and 360 follows mode. The engine flag
            // and key are not checked here.
            SetActive(_descWheelInfo.RotationDial, show || gear != GearboxAutomaticGear.N);
            SetActive(_descWheelInfo.Wheel180Forward, show || (mode == LateralForkliftWheelMode.Mode_180 && gear == GearboxAutomaticGear.D));
            SetActive(_descWheelInfo.Wheel180Reverse, show || (mode == LateralForkliftWheelMode.Mode_180 && gear == GearboxAutomaticGear.R));
            SetActive(_descWheelInfo.Wheel360, show || mode == LateralForkliftWheelMode.Mode_360);
        }

        private void HandleIgnition(DataBusObject dataBusObject)
        {
            _keyState = (IgnitionState)(int)dataBusObject.Value;
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_isEngineRunning)
            {
                // Each engine start begins a new three-second check; stopping the engine hides the
                // icons and cancels the pending check so it cannot redraw them.
                _coroutine =coroutineService.StartCoroutine(this, InitialCheck(3));
                return;
            }

            ForceDisplayIndicators(false);
            coroutineService.StopCoroutine(this, _coroutine);
        }

        private void ForceDisplayIndicators(bool state)
        {
            // The forced display turns icons on only when requested and the key is not Off.
            var visible = state && _keyState != IgnitionState.Off;
            SetActive(_descWheelInfo.Wheel360, visible);
            SetActive(_descWheelInfo.Wheel180Forward, visible);
            SetActive(_descWheelInfo.Wheel180Reverse, visible);
            SetActive(_descWheelInfo.RotationDial, visible);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Every sprite registered for the key follows the bus boolean and is hidden while the
            // key is Off.
            foreach (var item in sprites[dataBusObject.Id])
            {
                SetActive(item, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }
        }
        #endregion Public Methods
    }
}
