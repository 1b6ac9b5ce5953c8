/*
 * Shows the HoistLightDumpNotFloating light, lit while floating mode is off, and the DumpUp icon,
 * which follows an input button rather than a bus value. Floating mode arrives from the data bus
 * and the button through IInputService press and release events. Both are cached even while the
 * panel is off or animating, so InitialAnimation can draw their current state when it ends. The
 * ignition key drives a two-second start-up animation and a reset at Off.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class EH5000DumpHandler : TruckPanelHandler
    {
        /// <summary>
        /// Injected by Zenject; must be set before InitializeComponent, which queries it.
        /// </summary>
        [Zenject.Inject] private IInputService _inputService;

        protected HDES_EH5000_Dump _descDump;

        private int _keyState = (int)IgnitionState.Off;

        private bool _isEngineRunning;

        private bool _isInitialAnimation;

        private DataBusObject _dataBusObject;

        private bool _isDumpMovingUp;

        private bool _isInFloatingMode;


        /// <summary>
        /// Action id used for every button query and subscription in this class.
        /// </summary>
        private const int _dumpUpAction = 394;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descDump = GetComponent<HDES_EH5000_Dump>();
            base.InitializeComponent(screen, descriptor);

            ForceDisplayIndicators(false);
            _isDumpMovingUp = _inputService.GetButton(_dumpUpAction);
            _isInFloatingMode = GetValue<bool>(DataBusKey.FloatingMode, false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.SubscribeOnChangeValue(DataBusKey.FloatingMode, UpdateModeInPanel);
            // Press and release share one handler, which re-reads the button state instead of
            // relying on which event fired.
            _inputService.SubscribeButtonPressed(UpdateIconInPanel, _dumpUpAction);
            _inputService.SubscribeButtonReleased(UpdateIconInPanel, _dumpUpAction);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
            databus.UnsubscribeOnChangeValue(DataBusKey.FloatingMode, UpdateModeInPanel);
            _inputService.UnsubscribeButtonPressed(UpdateIconInPanel, _dumpUpAction);
            _inputService.UnsubscribeButtonReleased(UpdateIconInPanel, _dumpUpAction);
        }

        /// <summary>
        /// The hoist light takes the opposite of state; InitialAnimation calls this with false and
        /// then overwrites both images from the cached values.
        /// </summary>
        protected void DisplayIndicators(bool state)
        {
            SetActive(_descDump.HoistLightDumpNotFloating,
                !state);
            SetActive(_descDump.DumpUp,
                state);
        }

        protected void ForceDisplayIndicators(bool state)
        {
            SetActive(_descDump.HoistLightDumpNotFloating, state);
            SetActive(_descDump.DumpUp, state);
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

        IEnumerator InitialAnimation(float seconds)
        {
            _isInitialAnimation = true;

            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            DisplayIndicators(false);

            _isInitialAnimation = false;
            SetActive(_descDump.HoistLightDumpNotFloating, !_isInFloatingMode);
            SetActive(_descDump.DumpUp, _isDumpMovingUp);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
        }

        private void UpdateModeInPanel(DataBusObject dataBusObject)
        {
            // The cache is written before the gate so a running animation still ends with the
            // current mode.
            _isInFloatingMode = (bool)dataBusObject.Value;

            if (_keyState == (int)IgnitionState.Off || _isInitialAnimation)
                return;
            SetActive(_descDump.HoistLightDumpNotFloating, !_isInFloatingMode);
        }

        void UpdateIconInPanel(InputEventData eventData)
        {
            _isDumpMovingUp = _inputService.GetButton(eventData.GetActionId());

            // && binds before ||, so a running animation alone is enough to hide the icon; the
            // button state is already cached above for InitialAnimation to use.
            if (!_isEngineRunning && (!(_keyState == 0 && !_isEngineRunning)) || _isInitialAnimation)
            {
                SetActive(_descDump.DumpUp, false);
                return;
            }
            SetActive(_descDump.DumpUp, _isDumpMovingUp);
        }
    }
}
