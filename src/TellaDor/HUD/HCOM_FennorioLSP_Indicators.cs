/*
 * Drives the warning-light panel of the truck HUD. Handbrake, turtle mode and dead-man values from
 * the data bus are mapped to their icons through the sprite table built in InitDict and applied in
 * ApplyOnPanel. Breakdown events drive the warning, high-temperature and empty-battery icons, and
 * collision infractions briefly flash the collision icon. When the engine starts, a three-second
 * check lights every icon and then redraws each one from current bus values and stored failure
 * flags; stopping the engine hides them and cancels that check. The stored ignition state keeps
 * icons hidden while the key is Off in ApplyOnPanel, the forced display and the collision and
 * warning paths.
 */
namespace TellaDor.HUD
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using VehicleDynamics;
    using VehicleDynamics.Breakdown;
    using Zenject;
    using TellaDor.Services;
    using TellaDor.Services.Infraction;
    using UnityEngine.UI;

    /// <summary>
    /// Handles the light indicators such as handbreak, turtle mode, dead man pedal, collision, warning lights, high temperature and empty battery
    /// </summary>
    internal class HCOM_FennorioLSP_Indicators : TruckPanelHandler
    {
        #region Private Fields

        private IInputService _inputService;
        private IgnitionState _keyState = IgnitionState.Off;
        private bool _isEngineRunning;
        private bool _initialStateBelt;
        private bool _initialStateBattery;
        private bool _initialStateRotatory;
        private HDES_FennorioLSP_Indicators _descLightIndicators;
        /// <summary>
        /// Handle of the running startup check, kept so an engine stop can cancel it.
        /// </summary>
        private IEnumerator<float> _coroutine;
        /// <summary>
        /// Count of breakdowns currently reported as active; the warning icon is hidden only when
        /// it drops back to zero.
        /// </summary>
        private int _failuresActive;
        private IInfractionService _infractionService;
        /// <summary>
        /// Set by breakdown events and read by DisplayIndicators, so these icons stay lit after the
        /// startup check ends.
        /// </summary>
        private bool _emptyBattery;
        private bool _highTemperature;


        #endregion Private Fields

        #region Protected Methods

        /// <summary>
        /// Zenject injects the services here; the infraction service must be set before
        /// SubscribeToBus registers the collision handler on it.
        /// </summary>
        [Inject]
        private void Construct(IInputService inputService, IInfractionService infractionService)
        {
            _inputService = inputService;
            _infractionService = infractionService;
        }
        protected override void InitDict()
        {
            base.InitDict();
            // Each registration links a bus key to the icon that ApplyOnPanel toggles when that
            // key changes; it reads the descriptor fetched in InitializeComponent.
            AddSprite(DataBusKey.HandBrake, _descLightIndicators.ParkingBreak);
            AddSprite(DataBusKey.TurtleMode, _descLightIndicators.TurtleMode);
            AddSprite(DataBusKey.DeadmanPedal, _descLightIndicators.DeadMan);
        }

        #endregion Protected Methods

        #region Public Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLightIndicators = GetComponent<HDES_FennorioLSP_Indicators>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.DeadmanPedal, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            // Collisions come from the infraction service, not the bus, and only infractions with
            // the Collision id react.
            _infractionService.SubscribeAnyInfraction(HandleCollision);

        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.TurtleMode, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.DeadmanPedal, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            _infractionService.UnSubscribeAnyInfraction(HandleCollision);
        }

        #endregion Public Methods

        #region Private Methods

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            ForceDisplayIndicators(false);
        }

        private void HandleCollision(InfractionEventData obj)
        {
            if (obj.Id == InfractionId.Collision)
            {
                // The icon lights only if the key is not Off, then a one-second Unity coroutine
                // hides it again; a second collision within that second starts another coroutine,
                // and whichever finishes first hides the icon.
                var visible = _keyState != IgnitionState.Off;
                SetActive(_descLightIndicators.Collision, visible);
                StartCoroutine(DelayedDisplayIcon(_descLightIndicators.Collision, false, 1));
            }
        }

        private void HandleCollision(DataBusObject dataBusObject)
        {
            var val = (float)dataBusObject.Value;
            var visible = _keyState != IgnitionState.Off;
            if (val > 0f)
            {
                SetActive(_descLightIndicators.Collision, visible);
                StartCoroutine(DelayedDisplayIcon(_descLightIndicators.Collision, false, 1));
            }
        }

        private void HandleTurtleEvent(DataBusObject obj)
        {
            var val = (bool)obj.Value;
            var visible = _keyState != IgnitionState.Off;
            SetActive(_descLightIndicators.TurtleMode, val && visible);
        }
        private void HandleIgnition(DataBusObject dataBusObject)
        {
            _keyState = (IgnitionState)(int)dataBusObject.Value;
        }

        /// <summary>
        /// Lamp-check sequence: all icons are turned on (if the key is not Off) for the given
        /// seconds, then each icon is redrawn from its real state.
        /// </summary>
        private IEnumerator<float> InitialCheck(float seconds)
        {
            //show all the indicator icons for the duration of the coroutine
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

        private void DisplayIndicators(bool iconsenabled)
        {
            // Called with false after the startup check. The first three icons follow their bus
            // values and collision is cleared. Warning, high temperature and empty battery stay
            // lit only for a nonzero failure count or a stored flag. This path does not check the
            // ignition key.
            SetActive(_descLightIndicators.ParkingBreak, GetValue<bool>(DataBusKey.HandBrake, iconsenabled));
            SetActive(_descLightIndicators.TurtleMode, GetValue<bool>(DataBusKey.TurtleMode, iconsenabled));
            SetActive(_descLightIndicators.DeadMan, GetValue<bool>(DataBusKey.DeadmanPedal, iconsenabled));
            SetActive(_descLightIndicators.Collision, iconsenabled);
            SetActive(_descLightIndicators.Warning, iconsenabled || _failuresActive > 0);
            SetActive(_descLightIndicators.HighTemperature, iconsenabled || _highTemperature);
            SetActive(_descLightIndicators.EmptyBattery, iconsenabled || _emptyBattery);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (_isEngineRunning)
            {
                // Each engine start begins a fresh three-second check; the handle is stored so a
                // later stop can cancel it before it redraws the icons.
                _coroutine = coroutineService.StartCoroutine(this, InitialCheck(3));
                return;
            }

            // Icons are hidden first, then the pending check is stopped so it cannot turn them
            // back on.
            ForceDisplayIndicators(false);
            coroutineService.StopCoroutine(this, _coroutine);
        }

        private void ForceDisplayIndicators(bool state)
        {
            // Turning icons on requires the key not to be Off; passing false hides every icon
            // listed here.
            var visible = state && _keyState != IgnitionState.Off;
            SetActive(_descLightIndicators.ParkingBreak, visible);
            SetActive(_descLightIndicators.Warning, visible);
            SetActive(_descLightIndicators.HighTemperature, visible);
            SetActive(_descLightIndicators.TurtleMode, visible);
            SetActive(_descLightIndicators.Collision, visible);
            SetActive(_descLightIndicators.DeadMan, visible);
            SetActive(_descLightIndicators.BatteryLevel, visible);
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // The bus value is cast to Breakdown, and a null result is ignored.
            var breakdown = (Breakdown)dataBusObject.Value;

            var visible = _keyState != IgnitionState.Off;

            if (breakdown != null)
            {
                //check if active to show, and count number of active failures
                var active = breakdown.IsBrokenDown;

                // Each active report raises the count. For example, two failures give 2; repairing
                // one leaves 1 and the warning lit, repairing the second reaches 0 and hides it,
                // and any extra repairs are clamped back to 0.
                if (active)
                {
                    SetActive(_descLightIndicators.Warning, visible);
                    _failuresActive++;
                }
                else
                {
                    _failuresActive--;
                    if (_failuresActive <= 0)
                    {
                        SetActive(_descLightIndicators.Warning, false);
                        _failuresActive = 0;
                    }
                }

                //this failure icon cant be disabled by the warning light failure icon, so it is validated separately given its high priority
                if (breakdown.Id == Id.BatteryOverheating)
                {
                    // Unlike the warning icon, this one ignores the ignition key.
                    SetActive(_descLightIndicators.HighTemperature, active);
                    _highTemperature = active;
                }
                if (breakdown.Id == Id.EmptyBatteryFailure)
                {
                    SetActive(_descLightIndicators.EmptyBattery, active);
                    _emptyBattery = active;
                }
            }
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Only the icons registered in InitDict for this key are touched; each shows only when
            // its value is true and the key is not Off.
            foreach (var item in sprites[dataBusObject.Id])
            {
                SetActive(item, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }

        }

    

            /// <summary>
            /// Unity coroutine started with MonoBehaviour.StartCoroutine; it waits the given
            /// seconds and then sets the image's visibility, which is used to end the collision
            /// flash.
            /// </summary>
            private IEnumerator DelayedDisplayIcon(Image image, bool visible, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            SetActive(image, visible);
        }

        #endregion Private Methods
    }

}
