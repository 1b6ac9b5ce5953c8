/*
 * Drives the fork panel of the truck HUD. It reads speed, lift height, loaded mass, engine and
 * ignition values from the data bus and writes them into the widgets held by the
 * HDES_FennorioLSP_ForkInfo descriptor. InitializeComponent fetches that descriptor and asks the
 * vehicle service to call GetVehicleInfo once the main vehicle is ready, which caches the top
 * speed and the lifter that the speed and lift handlers use. The engine handler shows or hides all
 * widgets together, while ignition only updates the stored key state read by DisplayIndicators and
 * ApplyOnPanel.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using VehicleDynamics;
    using TellaDor.Services;
    using UnityEngine.UI;

    /// <summary>
    /// Handles the Lifting Device 
    /// </summary>
    public class HCOM_FennorioLSP_ForkInfo : TruckPanelHandler
    {
        #region Private Fields

        private bool _isEngineRunning;
        /// <summary>
        /// Starts at Off, so indicator and panel sprites stay hidden until an ignition value
        /// arrives on the bus.
        /// </summary>
        private IgnitionState _keyState = IgnitionState.Off;
        private HDES_FennorioLSP_ForkInfo _descForkInfo;
        private int _failuresActive;
        /// <summary>
        /// Zero until GetVehicleInfo runs; HandleSpeed uses it as the top of the speed range.
        /// </summary>
        private float _vehicleMaxSpeed;
        /// <summary>
        /// Null until the vehicle is ready, which is why HandleLift checks it before use.
        /// </summary>
        private ILifter _lifter;

        #endregion Private Fields

        #region Private Methods

        private void GetVehicleInfo()
        {
            var vehicleInfo = vehicleService.MainVehicle.GetComponentInVehicle<IStaticInfo>();
            _vehicleMaxSpeed = vehicleInfo.MaxSpeed;

            _lifter = vehicleService.MainVehicle.GetComponentInVehicle<ILifter>();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Gets the descriptor first, then runs base setup, then defers vehicle lookups to
        /// GetVehicleInfo because the main vehicle may not be ready yet.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descForkInfo = GetComponent<HDES_FennorioLSP_ForkInfo>();

            base.InitializeComponent(screen, descriptor);

            vehicleService.SubscribeVehicleReady(GetVehicleInfo);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, HandleSpeed);
            // Lift is registered with the write subscription, unlike the others, so the
            // unsubscribe must use the matching write call.
            databus.SubscribeOnWriteValue(DataBusKey.Lift, HandleLift);
            databus.SubscribeOnChangeValue(DataBusKey.MassLoaded, HandleMass);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning,IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, HandleSpeed);
            databus.UnsubscribeOnWriteValue(DataBusKey.Lift, HandleLift);
            databus.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, HandleMass);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
        }

        private void HandleMass(DataBusObject obj)
        {
            _descForkInfo.MassText.text = obj.Value.ToString();
        }

        private void HandleSpeed(DataBusObject obj)
        {
            // Called with the source range 0 to max speed and the target range 1 to 0, so the mask
            // fill shrinks as speed rises: a stopped vehicle gives a full mask and top speed an
            // empty one.
            _descForkInfo.SpeedMask.fillAmount = MathUtils.Scale((float)obj.Value, 0, _vehicleMaxSpeed, 1, 0);
        }

        private void HandleLift(DataBusObject obj)
        {
            if (_lifter != null)
            {
                // The lift speed is taken as an absolute value so raising and lowering fill the
                // mask the same way, with 0..1 mapped onto 1..0.
                _descForkInfo.LifterMask.fillAmount = MathUtils.Scale(Mathf.Abs(_lifter.NormalizedLiftSpeed), 0.0f, 1f, 1f, 0f);
            }

            // The bus value is scaled by 1000 before display, e.g. 0.25 is shown as 250.
            var tempLift = (float)obj.Value * 1000;
            _descForkInfo.LiftText.text = tempLift.ToString();
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            DisplayIndicators(false);
        }

        private void HandleIgnition(DataBusObject dataBusObject)
        {
            // The key value is boxed as a number, so it is cast to int first and then to the enum.
            _keyState = (IgnitionState)(int)dataBusObject.Value;
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            SetActive(_descForkInfo.SpeedIcon, _isEngineRunning);
            SetActive(_descForkInfo.LifterIcon, _isEngineRunning);
            SetActive(_descForkInfo.SpeedMask, _isEngineRunning);
            SetActive(_descForkInfo.LifterMask, _isEngineRunning);
            SetActive(_descForkInfo.SpeedBar, _isEngineRunning);
            SetActive(_descForkInfo.LifterBar, _isEngineRunning);
            SetActive(_descForkInfo.MassMask, _isEngineRunning);
            SetActive(_descForkInfo.MilimetersMask, _isEngineRunning);
            SetActive(_descForkInfo.LiftText, _isEngineRunning);
            SetActive(_descForkInfo.MassText, _isEngineRunning);
        }

        private void DisplayIndicators(bool state)
        {
            // Icons show only when asked to and the key is not Off; SetInitialValues passes false,
            // which hides them.
            var visible = state && _keyState != IgnitionState.Off;
            SetActive(_descForkInfo.SpeedIcon, visible);
            SetActive(_descForkInfo.LifterIcon,visible);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            foreach (var item in sprites[dataBusObject.Id])
            {
                // Each sprite registered for the key follows the bus boolean, but is forced hidden
                // while the key is Off.
                SetActive(item, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }

            
        }
        #endregion Public Methods
    }
}
