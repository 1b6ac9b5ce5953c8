/*
 * Drives one panel per test through its behaviour after the light test. Each test writes some bus
 * values before the key is on to show they stay dark, then turns the key on with
 * KeyOnAfterLightTest or starts the engine and waits. After that it asserts which graphics show as
 * values change. Some tests also reach into Zenject services or build a vehicle, so the panel has
 * more than the bus to read.
 */
using System.Linq;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using static TellaDor.Tests.HUD.DashboardScene;

namespace TellaDor.Tests.HUD
{
    public class PanelTests : SceneTest
    {
        readonly DashboardScene _scene;

        public PanelTests()
        {
            _scene = new DashboardScene();
        }

        /// <summary>
        /// The 2.1 s default waits past a panel's light test; the EH5000 mode test passes 1.9 to
        /// look inside it.
        /// </summary>
        void KeyOnAfterLightTest(float seconds = 2.1f)
        {
            _scene.Write(DataBusKey.IgnitionKey, 0);
            Seconds(seconds);
        }

        [Fact]
        public void DPIndicatorsDrawFuelAndRetarderFromTheBusAndOverheatingDrivesTheWaterBar()
        {
            var d = _scene.Panel<DPIndicatorsHandler, HDES_DP_Indicators>();
            d.Retarder.MaxValue = 10;
            _scene.Load();
            // Fuel written before the key is on lights nothing, yet it is drawn after key-on
            // without being written again.
            _scene.Write(DataBusKey.FillRate, 50f);
            Assert.Equal(0, Lit(d));

            KeyOnAfterLightTest();
            _scene.Write(DataBusKey.Retarder, 5);

            // 50 over 100 rounds up to 3 of 5 segments and retarder 5 over 10 also to 3. The water
            // and hydraulic oil bars show 4 though nothing was written for them.
            Assert.Equal(3, d.FuelBar.BarComponents.Count(Shown));
            Assert.Equal(4, d.WaterTemperatureBar.BarComponents.Count(Shown));
            Assert.Equal(4, d.HydraulicOilTemperatureBar.BarComponents.Count(Shown));
            Assert.Equal(3, d.Retarder.BarComponents.Count(Shown));
            Assert.True(Shown(d.RetarderIcon));
            var overheating = new Breakdown(Id.Overheating, true);
            // An active overheating breakdown fills the water bar to 5, and writing the same
            // object again, now repaired, drops it back to 4.
            _scene.Write(DataBusKey.Breakdown, overheating);
            Assert.Equal(5, d.WaterTemperatureBar.BarComponents.Count(Shown));
            overheating.IsBrokenDown = false;
            _scene.Write(DataBusKey.Breakdown, overheating);
            Assert.Equal(4, d.WaterTemperatureBar.BarComponents.Count(Shown));
        }

        [Fact]
        public void DPLightsShowTheLightsOnTheBusAndFlashTheBlinker()
        {
            var d = _scene.Panel<DPLightsHandler, HDES_DP_Lights>();
            _scene.Load();
            _scene.Write(DataBusKey.FullBeamLights, true);
            Assert.Equal(0, Lit(d));

            KeyOnAfterLightTest();
            _scene.Write(DataBusKey.RearFogLights, true);
            _scene.Write(DataBusKey.LeftBlinkerLights, true);

            Assert.True(Shown(d.BeamLights));
            Assert.False(Shown(d.CrossLights));
            Assert.True(Shown(d.RearFogLights));
            // Fifty frames, one second at 0.02 s each, must catch the left blinker both on and
            // off.
            var left = Enumerable.Range(0, 50).Select(i => { EngineLoop.RunFrame(); return Shown(d.LeftBlinker); }).ToList();
            Assert.Contains(true, left);
            Assert.Contains(false, left);
            Assert.False(Shown(d.RightBlinker));
        }

        [Fact]
        public void EH5000AutoSpeedModeShowsOneModeTheTargetSpeedAndTheLabelsAfterTheLightTest()
        {
            var d = _scene.Panel<EH5000AutoSpeedModeHandler, HDES_EH5000_AutoSpeedMode>();
            _scene.Load();
            _scene.Write(DataBusKey.AutoSpeedMode, (int)VPDieselElectricController.AutoSpeedMode.Cruise);

            // At 1.9 s the light test still shows every graphic in the panel; 0.2 s more ends it.
            KeyOnAfterLightTest(1.9f);
            Assert.Equal(Lit(d), d.GetComponentsInChildren<UnityEngine.UI.Graphic>(true).Length);
            Seconds(0.2f);

            Assert.True(Shown(d.AutoCruise));
            Assert.False(Shown(d.Off) || Shown(d.AutoRetard) || Shown(d.InitAnimDefault) || Shown(d.TargetSpeed));
            Assert.All(d.KmPerHourIconsInPanel, t => Assert.True(Shown(t)));
            _scene.Write(DataBusKey.AutoSpeedMode, (int)VPDieselElectricController.AutoSpeedMode.Retarder);
            _scene.Write(DataBusKey.IsSpeedSetActive, true);
            _scene.Write(DataBusKey.TargetSpeedInKmH, 37.9f);
            Assert.True(Shown(d.AutoRetard));
            Assert.False(Shown(d.AutoCruise));
            Assert.True(Shown(d.TargetSpeed));
            // 37.9 shows as "37", cut off rather than rounded.
            Assert.Equal("37", d.TargetSpeed.text);
        }

        [Fact]
        public void EH5000BrakesShowTheBrakeIconsAndMaxRetarderOnlyAtFullPedal()
        {
            var d = _scene.Panel<EH5000BrakeHandler, HDES_EH5000_Brakes>();
            _scene.Load();
            _scene.Write(DataBusKey.HandBrake, true);

            KeyOnAfterLightTest();
            Assert.True(Shown(d.ParkingBrake));
            Assert.False(Shown(d.LoadDumpBrake));
            _scene.Write(DataBusKey.LoadDumpBrake, true);
            // A pedal at 0.9 is not enough; only 1 lights MaxRetarderLevel.
            _scene.Write(DataBusKey.RetarderPedal, 0.9f);
            Assert.True(Shown(d.LoadDumpBrake));
            Assert.False(Shown(d.MaxRetarderLevel));
            _scene.Write(DataBusKey.RetarderPedal, 1f);
            Assert.True(Shown(d.MaxRetarderLevel));
        }

        [Fact]
        public void EH5000DumpShowsTheHoistLightByFloatingModeAndDumpUpByTheButton()
        {
            var d = _scene.Panel<EH5000DumpHandler, HDES_EH5000_Dump>();
            _scene.Load();
            // Resolved by interface and cast to InputService so the test can set a button
            // directly.
            var device = (InputService)_scene.Resolve<IInputService>();
            _scene.Write(DataBusKey.EngineRunning, true);

            KeyOnAfterLightTest();
            Assert.True(Shown(d.HoistLightDumpNotFloating));
            Assert.False(Shown(d.DumpUp));
            // DumpUp follows the button and HoistLightDumpNotFloating follows FloatingMode:
            // releasing the button hides DumpUp while FloatingMode stays true.
            device.SetButton(394, true);
            _scene.Write(DataBusKey.FloatingMode, true);
            Assert.True(Shown(d.DumpUp));
            Assert.False(Shown(d.HoistLightDumpNotFloating));
            device.SetButton(394, false);
            Assert.False(Shown(d.DumpUp));
        }

        [Fact]
        public void FennorioForkInfoScalesTheMasksByTheVehicleAndWritesMassAndLift()
        {
            // The vehicle is built inactive so Load wakes it together with the dashboard; the
            // forks are a child transform handed to the Lifter.
            var vehicle = new GameObject("Forklift");
            vehicle.SetActive(false);
            vehicle.AddComponent<VPVehicleController>();
            vehicle.AddComponent<VehicleStaticInfo>().maxSpeed = 10;
            var forks = new GameObject("Forks").transform;
            forks.SetParent(vehicle.transform);
            vehicle.AddComponent<Lifter>().forks = forks;
            vehicle.AddComponent<Vehicle>();
            var d = _scene.Panel<HCOM_FennorioLSP_ForkInfo, HDES_FennorioLSP_ForkInfo>();
            _scene.Load();
            Assert.False(Shown(d.SpeedIcon) || Shown(d.LifterIcon));

            _scene.Write(DataBusKey.EngineRunning, true);
            forks.localPosition = new Vector3(0, 0.004f, 0);
            EngineLoop.RunFrame();
            _scene.Write(DataBusKey.Velocity, 2.5f);
            _scene.Write(DataBusKey.Lift, 1.25f);
            _scene.Write(DataBusKey.MassLoaded, 800);

            Assert.True(Shown(d.SpeedIcon) && Shown(d.LifterBar) && Shown(d.LiftText));
            // 0.75 equals 1 - 2.5 / 10 with maxSpeed 10. Lift 1.25 appears as "1250", a factor of
            // 1000, while the mass appears as written.
            Assert.Equal(0.75f, d.SpeedMask.fillAmount, 4);
            Assert.Equal(0.6f, d.LifterMask.fillAmount, 4);
            Assert.Equal("1250", d.LiftText.text);
            Assert.Equal("800", d.MassText.text);
            _scene.Write(DataBusKey.EngineRunning, false);
            Assert.Equal(0, Lit(d));
        }

        [Fact]
        public void FennorioIndicatorsFlashCollisionsCountBreakdownsAndRestoreThemAfterTheLampCheck()
        {
            var d = _scene.Panel<HCOM_FennorioLSP_Indicators, HDES_FennorioLSP_Indicators>();
            _scene.Load();
            _scene.Write(DataBusKey.IgnitionKey, 0);
            _scene.Write(DataBusKey.HandBrake, true);
            // With the key on but the engine not started, these show at once; the collision lamp
            // is out within 1.1 s while the rest stay.
            _scene.Resolve<IInfractionService>().NotifyInfraction(new InfractionEventData(InfractionId.Collision));
            _scene.Write(DataBusKey.Breakdown, new Breakdown(Id.EmptyBatteryFailure, true));
            _scene.Write(DataBusKey.Breakdown, new Breakdown(Id.BatteryOverheating, true));
            Assert.True(Shown(d.ParkingBreak) && Shown(d.Collision) && Shown(d.Warning) && Shown(d.EmptyBattery) && Shown(d.HighTemperature));
            Assert.False(Shown(d.TurtleMode));
            Seconds(1.1f);
            Assert.False(Shown(d.Collision));

            // Starting the engine begins the lamp check. At 2.9 s it also shows TurtleMode,
            // DeadMan and BatteryLevel, none of which has state behind it. By 3.1 s it has ended
            // and shows the lamps set before, without the collision that already went out.
            _scene.Write(DataBusKey.EngineRunning, true);
            Seconds(2.9f);
            Assert.True(Shown(d.TurtleMode) && Shown(d.DeadMan) && Shown(d.BatteryLevel));
            Seconds(0.2f);

            Assert.True(Shown(d.ParkingBreak) && Shown(d.Warning) && Shown(d.EmptyBattery) && Shown(d.HighTemperature));
            Assert.False(Shown(d.TurtleMode) || Shown(d.DeadMan) || Shown(d.Collision));
        }

        [Fact]
        public void FennorioWheelModeShowsTheModeAndTurnsTheDialHalfAroundBetweenDriveAndReverse()
        {
            var d = _scene.Panel<HCOM_FennorioLSP_WheelModeInfo, HDES_FennorioLSP_WheelModeInfo>();
            _scene.Load();
            _scene.Write(DataBusKey.IgnitionKey, 0);
            _scene.Write(DataBusKey.FLWheelMode, (int)LateralForkliftWheelMode.Mode_180);
            _scene.Write(DataBusKey.AutomaticGear, (int)GearboxAutomaticGear.R);
            _scene.Write(DataBusKey.EngineRunning, true);
            // Four graphics are lit straight after the engine starts, before the 3.1 s wait.
            Assert.Equal(4, Lit(d));
            Seconds(3.1f);

            Assert.True(Shown(d.Wheel180Reverse) && Shown(d.RotationDial));
            Assert.False(Shown(d.Wheel180Forward) || Shown(d.Wheel360));
            // In reverse the dial reads 180 - 30 = 150; switching to drive turns it half around,
            // to 150 + 180 = 330.
            _scene.Write(DataBusKey.MotionWheelCurrentAngle, 30f);
            Assert.Equal(150f, d.RotationDial.rectTransform.localEulerAngles.z, 2);
            _scene.Write(DataBusKey.AutomaticGear, (int)GearboxAutomaticGear.D);
            Assert.True(Shown(d.Wheel180Forward));
            Assert.False(Shown(d.Wheel180Reverse));
            Assert.Equal(330f, d.RotationDial.rectTransform.localEulerAngles.z, 2);
            // Switching to 360 mode swaps the mode icon at once, without another engine start.
            _scene.Write(DataBusKey.FLWheelMode, (int)LateralForkliftWheelMode.Mode_360);
            Assert.True(Shown(d.Wheel360));
            Assert.False(Shown(d.Wheel180Forward));
        }
    }
}
