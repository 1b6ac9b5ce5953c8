/*
 * Draws a set of HUD gauge bars and a retarder icon. Fuel and retarder bars follow live data-bus
 * values, while the water, converter-oil, hydraulic-oil and retarder-oil temperature bars are
 * drawn from fixed figures through DrawBarFakeValues. Initialization hides everything;
 * SubscribeToBus then routes FillRate and Retarder changes to their draw methods and Breakdown
 * writes to OnVehicleBreakdown. The only state added here is fakeWaterTemperature, which an
 * Overheating breakdown raises and DisplayIndications reuses, so a redraw keeps the overheated
 * reading. The ignition state and start-up animation flag read by DrawRetarderBar are inherited
 * from the base class.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.HUD
{
    public class DPIndicatorsHandler : MSPIndicatorsHandler
    {
        /// <summary>
        /// Descriptor holding the bar definitions and the retarder icon, fetched from the same
        /// GameObject in InitializeComponent.
        /// </summary>
        public HDES_DP_Indicators _descIndicators;
        /// <summary>
        /// Water temperature shown in place of a bus value: 75 normally, 150 while an Overheating
        /// breakdown is active.
        /// </summary>
        private float fakeWaterTemperature = 75;

        /// <summary>
        /// Fetches the descriptor before the base call so it is already set while base
        /// initialization runs, then hides every bar and the icon until they are drawn.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descIndicators = GetComponent<HDES_DP_Indicators>();
            base.InitializeComponent(screen, descriptor);

            ForceDisplayIndicators(false);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            // Levels
            databus.SubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);

            //breakdowns
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);

        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            // Levels
            databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, DrawFuelBar);
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, DrawRetarderBar);

            //breakdowns
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        /// <summary>
        /// Draws every bar whatever state is: fuel and retarder come from the current bus values,
        /// defaulting to 0 when unset, and the temperature bars from fixed figures, with water
        /// temperature taken from fakeWaterTemperature so an overheating reading survives the
        /// redraw.
        /// </summary>
        protected override void DisplayIndications(bool state)
        {
            DrawFuelBar(new DataBusObject(DataBusKey.FillRate, GetValue<float>(DataBusKey.FillRate, 0f)));
            DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            DrawConverterOilTemperatureBarFakeValues(75f);
            DrawHydraulicOilTemperatureBarFakeValues(75f);
            // GetValue<int> matters here because DrawRetarderBar unboxes Value as int, so a boxed
            // float would throw InvalidCastException.
            DrawRetarderBar(new DataBusObject(DataBusKey.Retarder, GetValue<int>(DataBusKey.Retarder, 0)));
            DrawRetarderTemperatureBarFakeValues(75f);
        }

        /// <summary>
        /// Shows or hides all six bars and the retarder icon at once, ignoring bus values.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            EnableBar(_descIndicators.FuelBar.BarComponents, state);
            EnableBar(_descIndicators.WaterTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.ConverterOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.HydraulicOilTemperatureBar.BarComponents, state);
            EnableBar(_descIndicators.Retarder.BarComponents, state);
            EnableBar(_descIndicators.RetarderOilTemperature.BarComponents, state);

            //icons
            SetActive(_descIndicators.RetarderIcon, state);
        }

        private void DrawFuelBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.FuelBar);
        }

        private void DrawWaterTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawRetarderBar(DataBusObject dataBusObject)
        {
            // Updates arriving while the ignition is off or the start-up animation runs are
            // dropped; the bar is only redrawn on a later change or redraw.
            if (_keyState != (int)IgnitionState.Off && !_isInitialAnimation)
            {
                var value = (int)dataBusObject.Value;
                float minValue = _descIndicators.Retarder.MinValue;
                float maxValue = _descIndicators.Retarder.MaxValue;
                // Splits the min..max range into one step per segment, and segment i lights when
                // value - 1 reaches min + step * i. With min 0, max 5 and 5 segments the step is
                // 1, so value 3 lights segments 0 to 2 and value 0 lights none. The icon lights
                // once value reaches min + step, 1 in that example; it is set on every pass with
                // the same result, and not touched at all when there are no segments.
                for (var i = 0; i < _descIndicators.Retarder.BarComponents.Length; i++)
                {
                    SetActive(_descIndicators.Retarder.BarComponents[i],
                        value - 1 >= (maxValue - minValue) / _descIndicators.Retarder.BarComponents.Length * i + minValue);

                    //icons
                    SetActive(_descIndicators.RetarderIcon, value >= (maxValue - minValue) / _descIndicators.Retarder.BarComponents.Length + minValue);
                }
            }
        }

        private void DrawRetarderTemperatureBar(DataBusObject dataBusObject)
        {
            DrawBar(dataBusObject, _descIndicators.RetarderOilTemperature);
        }

        private void DrawWaterTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.WaterTemperatureBar);
        }

        private void DrawConverterOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.ConverterOilTemperatureBar);
        }

        private void DrawHydraulicOilTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.HydraulicOilTemperatureBar);
        }

        private void DrawRetarderTemperatureBarFakeValues(float value)
        {
            DrawBarFakeValues(value, _descIndicators.RetarderOilTemperature);
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            // Payloads that are not a Breakdown are ignored.
            if (dataBusObject.Value is Breakdown breakdown)
            {
                bool isBrokenDown = breakdown.IsBrokenDown;
                switch (breakdown.Id)
                {
                    case Id.Overheating:
                        if (isBrokenDown)
                        {
                            fakeWaterTemperature = 150;
                        }

                        if (!isBrokenDown)
                        {
                            fakeWaterTemperature = 75f;
                        }
                        break;

                }
                // Runs for every Breakdown payload whatever its id, and no ignition check is made
                // here before redrawing.
                DrawWaterTemperatureBarFakeValues(fakeWaterTemperature);
            }
        }
    }
}
