/*
 * Checks rules that hold across dashboard panels: switching off during the start-up light test,
 * write versus change subscribers on the data bus, how bars light their segments, and the warning
 * lamp with overlapping breakdowns. Each test builds its panel in a fresh DashboardScene and calls
 * Load. It then drives the panel only by writing bus values and running frames, and reads the
 * result through Shown on the panel's graphics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using UnityEngine.UI;
using Xunit;
using static TellaDor.Tests.HUD.DashboardScene;

namespace TellaDor.Tests.HUD
{
    public class DashboardRuleTests : SceneTest
    {
        readonly DashboardScene _scene;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own scene after the
        /// SceneTest base has cleared the previous one.
        /// </summary>
        public DashboardRuleTests()
        {
            _scene = new DashboardScene();
        }

        /// <summary>
        /// Each case gives a handler, its descriptor, the bus key that switches that panel off and
        /// the value that does it: IgnitionKey -1 for the DP and EH5000 panels, EngineRunning false
        /// for the Fennorio ones.
        /// </summary>
        [Theory]
        [InlineData(typeof(DPIndicatorsHandler), typeof(HDES_DP_Indicators), DataBusKey.IgnitionKey, -1)]
        [InlineData(typeof(DPLightsHandler), typeof(HDES_DP_Lights), DataBusKey.IgnitionKey, -1)]
        [InlineData(typeof(EH5000AutoSpeedModeHandler), typeof(HDES_EH5000_AutoSpeedMode), DataBusKey.IgnitionKey, -1)]
        [InlineData(typeof(EH5000BrakeHandler), typeof(HDES_EH5000_Brakes), DataBusKey.IgnitionKey, -1)]
        [InlineData(typeof(EH5000DumpHandler), typeof(HDES_EH5000_Dump), DataBusKey.IgnitionKey, -1)]
        [InlineData(typeof(HCOM_FennorioLSP_Indicators), typeof(HDES_FennorioLSP_Indicators), DataBusKey.EngineRunning, false)]
        [InlineData(typeof(HCOM_FennorioLSP_WheelModeInfo), typeof(HDES_FennorioLSP_WheelModeInfo), DataBusKey.EngineRunning, false)]
        public void TurningOffDuringTheLightTestHidesItAndCancelsIt(Type handler, Type descriptor, DataBusKey key, object off)
        {
            var panel = _scene.Panel(handler, descriptor);
            _scene.Load();
            // The same set of values is written whichever panel is under test, so each panel has
            // some state of its own to show; one second in is still short of the 2.1 s the other
            // tests wait to get past the light test.
            _scene.Write(DataBusKey.HandBrake, true);
            _scene.Write(DataBusKey.FullBeamLights, true);
            _scene.Write(DataBusKey.FLWheelMode, (int)LateralForkliftWheelMode.Mode_360);
            _scene.Write(DataBusKey.AutoSpeedMode, 0);
            _scene.Write(DataBusKey.IgnitionKey, 0);
            _scene.Write(DataBusKey.EngineRunning, true);
            Seconds(1);
            Func<string[]> shown = () => panel.GetComponentsInChildren<Graphic>(true).Where(Shown).Select(g => g.name).ToArray();
            string[] during = shown();

            // Switching off mid light test must hide at least one graphic at once. The three
            // further seconds outlast the light test and must neither bring a graphic back nor
            // hide another, since the name lists are compared in order.
            _scene.Write(key, off);
            string[] afterOff = shown();
            Seconds(3);

            Assert.True(during.Length > afterOff.Length);
            Assert.Equal(afterOff, shown());
        }

        [Fact]
        public void AWriteReachesOnWriteSubscribersAndOnChangeOnesOnlyWhenTheValueDiffers()
        {
            var bus = new DataBus();
            var written = new List<object>();
            var changed = new List<object>();
            Action<DataBusObject> onWrite = o => written.Add(o.Value);
            Action<DataBusObject> onChange = o => changed.Add(o.Value);
            bus.SubscribeOnWriteValue(DataBusKey.Velocity, onWrite);
            bus.SubscribeOnChangeValue(DataBusKey.Velocity, onChange);

            // Trace: both 2f writes reach onWrite but only the first reaches onChange; the Lift
            // write reaches neither, being another key; 4f reaches both. After unsubscribing, 5f
            // reaches neither list yet is stored and returned by TryGetValue.
            bus.WriteValue(DataBusKey.Velocity, 2f);
            bus.WriteValue(DataBusKey.Velocity, 2f);
            bus.WriteValue(DataBusKey.Lift, 3f);
            bus.WriteValue(DataBusKey.Velocity, 4f);
            bus.UnsubscribeOnWriteValue(DataBusKey.Velocity, onWrite);
            bus.UnsubscribeOnChangeValue(DataBusKey.Velocity, onChange);
            bus.WriteValue(DataBusKey.Velocity, 5f);

            Assert.Equal(new object[] { 2f, 2f, 4f }, written);
            Assert.Equal(new object[] { 2f, 4f }, changed);
            Assert.True(bus.TryGetValue(DataBusKey.Velocity, out object value));
            Assert.Equal(5f, value);
        }

        /// <summary>
        /// The cases match value / MaxValue * 5 rounded up to whole segments: fuel over 100 gives
        /// 20 → 1 and 20.5 → 1.025 → 2, retarder over 10 gives 1 → 0.5 → 1 and 5 → 2.5 → 3.
        /// FillRate takes a float, Retarder an int.
        /// </summary>
        [Theory]
        [InlineData(DataBusKey.FillRate, 0f, 0)]
        [InlineData(DataBusKey.FillRate, 20f, 1)]
        [InlineData(DataBusKey.FillRate, 20.5f, 2)]
        [InlineData(DataBusKey.FillRate, 100f, 5)]
        [InlineData(DataBusKey.Retarder, 1, 1)]
        [InlineData(DataBusKey.Retarder, 5, 3)]
        [InlineData(DataBusKey.Retarder, 10, 5)]
        public void BarsLightTheSegmentsTheValueReaches(DataBusKey key, object value, int lit)
        {
            var d = _scene.Panel<DPIndicatorsHandler, HDES_DP_Indicators>();
            d.Retarder.MaxValue = 10;
            _scene.Load();
            _scene.Write(DataBusKey.IgnitionKey, 0);
            Seconds(2.1f);

            _scene.Write(key, value);

            var bar = key == DataBusKey.FillRate ? d.FuelBar : d.Retarder;
            Assert.Equal(lit, bar.BarComponents.Count(Shown));
        }

        [Fact]
        public void TheWarningStaysWhileAnyBreakdownLastsAndAStrayRepairIsNotCounted()
        {
            var d = _scene.Panel<HCOM_FennorioLSP_Indicators, HDES_FennorioLSP_Indicators>();
            _scene.Load();
            _scene.Write(DataBusKey.IgnitionKey, 0);
            var overheating = new Breakdown(Id.Overheating, false);
            var battery = new Breakdown(Id.BatteryOverheating, true);

            // The first overheating write is a repair with no breakdown before it. If it lowered a
            // count of active breakdowns, the count would reach zero at the battery repair and the
            // first Warning assertion would fail.
            _scene.Write(DataBusKey.Breakdown, overheating);
            _scene.Write(DataBusKey.Breakdown, battery);
            overheating.IsBrokenDown = true;
            _scene.Write(DataBusKey.Breakdown, overheating);
            battery.IsBrokenDown = false;
            _scene.Write(DataBusKey.Breakdown, battery);
            // Overheating is still broken, so the warning stays, while HighTemperature goes out
            // with the battery repair.
            Assert.True(Shown(d.Warning));
            Assert.False(Shown(d.HighTemperature));
            overheating.IsBrokenDown = false;
            _scene.Write(DataBusKey.Breakdown, overheating);

            Assert.False(Shown(d.Warning));
        }
    }
}
