/*
 * Checks how the interior components of a Vehicle act on the physics controller they are loaded
 * with. Each test creates a controller, adds any extra components to its GameObject and loads it
 * into a Vehicle. It then takes one interior component by interface, sets inputs and reads the
 * controller's fields, mostly after one RunFrame. A part whose component was never added is
 * returned as null.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using static TellaDor.Tests.VehicleDynamics.VehicleScene;

namespace TellaDor.Tests.VehicleDynamics
{
    public class HaulerAndPickupTests : SceneTest
    {
        /// <summary>
        /// With the retarder pedal fixed at 0.5, input channel 3 reads 10000 in both cases. Channel
        /// 4 is the service brake times 10000 (0.2 → 2000, 0.3 → 3000). Channel 2 reads 5000 at a
        /// 0.2 service brake but 10000 at 0.3.
        /// </summary>
        [Theory]
        [InlineData(0.2f, 2000, 5000)]
        [InlineData(0.3f, 3000, 10000)]
        public void HaulerBrakesWriteTheSwitchesAndTheBusEachFrame(float serviceBrake, int serviceChannel, int retarderChannel)
        {
            var physics = Create<VPDieselElectricController>();
            IRigidFrameHaulerBrakes brakes = Load(physics).GetInteriorComponent<IRigidFrameHaulerBrakes>();
            brakes.ParkingBrake = true;
            brakes.LoadDumpBrake = true;
            brakes.ServiceBrake = serviceBrake;
            brakes.RetarderPedal = 0.5f;

            EngineLoop.RunFrame();

            Assert.True(physics.parkingBrakeSwitch);
            Assert.True(physics.loadDumpBrakeSwitch);
            Assert.Equal(10000, physics.data.Get(Channel.Input, 3));
            Assert.Equal(serviceChannel, physics.data.Get(Channel.Input, 4));
            Assert.Equal(retarderChannel, physics.data.Get(Channel.Input, 2));
        }

        /// <summary>
        /// Speed control on caps forward at 5 km/h, and off sets 10 with the forward limit still
        /// on. Without a floating dump the reverse limit becomes 0; with one the forward limit is
        /// off and reverse stays at 3.
        /// </summary>
        [Theory]
        [InlineData(true, false, 5f, true, 0f)]
        [InlineData(false, false, 10f, true, 0f)]
        [InlineData(false, true, 10f, false, 3f)]
        public void SafetySpeedLimiterLimitsForwardBySpeedControlAndAllowsReverseOnlyInFloatingDump(bool speedControl, bool floatingDump, float forwardKph, bool forwardLimit, float reverseKph)
        {
            var physics = Create<VPDieselElectricController>();
            // Preset to 3, so the 0 expected without a floating dump can only come from the
            // limiter.
            physics.reverseSpeedLimitKph = 3;
            Vehicle vehicle = Load(physics);
            vehicle.GetInteriorComponent<ISafetySpeedLimiter>().IsSpeedControlEnabled = speedControl;
            ((Dumper)vehicle.GetInteriorComponent<IDumper>()).FloatingDump = floatingDump;

            EngineLoop.RunFrame();

            Assert.Equal(forwardKph, physics.forwardSpeedLimitKph);
            Assert.Equal(forwardLimit, physics.forwardSpeedLimit);
            Assert.Equal(reverseKph, physics.reverseSpeedLimitKph);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RetarderReadsAndWritesTheTorquesOfTheVehiclesRetarder(bool withSettings)
        {
            var physics = Create<VPDieselElectricController>();
            var settings = withSettings ? new VehiclePhysics.Retarder.Settings { maxTorque = 100, peakTorque = 150 } : null;
            physics.internalObjects.Add(new VehiclePhysics.Retarder { settings = settings });
            IRetarder retarder = Load(physics).GetInteriorComponent<IRetarder>();

            // Null settings give HasSettings false, and the torque properties are not touched in
            // that case.
            Assert.Equal(withSettings, retarder.HasSettings);
            if (withSettings)
            {
                Assert.Equal(150f, retarder.PeakTorque);
                // MaxTorque writes through to the Settings object the test still holds.
                retarder.MaxTorque = 120;
                Assert.Equal(120f, settings.maxTorque);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RabbitTurtleControlLimitsSpeedInTurtleWhileTheEngineWorks(bool engineAtStart)
        {
            var physics = Create<VPVehicleController>();
            physics.gameObject.AddComponent<RabbitTurtleControl>();
            IRabbitTurtleControl control = Load(physics, engineAtStart).GetInteriorComponent<IRabbitTurtleControl>();
            // Rabbit is the starting mode whether or not the engine ran at load.
            Assert.Equal(RabbitTurtleControl.Mode.Rabbit, control.CurrentMode);

            SetEngine(physics, true);
            control.SetMode(RabbitTurtleControl.Mode.Turtle);
            Assert.True(physics.speedControl.speedLimiter);
            // 25 km/h in m/s, about 6.944.
            Assert.Equal(25f / 3.6f, physics.speedControl.speedLimit, 4);

            // With the engine off, the request for Rabbit is ignored: the mode stays Turtle and
            // the limiter stays on.
            SetEngine(physics, false);
            control.SetMode(RabbitTurtleControl.Mode.Rabbit);
            Assert.Equal(RabbitTurtleControl.Mode.Turtle, control.CurrentMode);
            Assert.True(physics.speedControl.speedLimiter);
        }

        /// <summary>
        /// A vehicle at rest is pushed with 6.944, one at speed -1 with 10, and a mounted kickstand
        /// gives no force.
        /// </summary>
        [Theory]
        [InlineData(false, 0f, 6.944f)]
        [InlineData(false, -1f, 10f)]
        [InlineData(true, 0f, 0f)]
        public void ManeuverPushesTheVehicleUnlessTheKickstandIsMounted(bool mounted, float speed, float force)
        {
            var physics = Create<VehicleBase>();
            physics.gameObject.AddComponent<ManeuverController>();
            Vehicle vehicle = Load(physics);
            ((Kickstand)vehicle.GetInteriorComponent<IKickstand>()).IsMounted = mounted;
            physics.speed = speed;
            IManeuver maneuver = vehicle.GetInteriorComponent<IManeuver>();

            maneuver.SetInput(1);
            EngineLoop.RunFrame();

            Assert.Equal(force, maneuver.RawForce, 3);
            // After one frame the forward velocity is the force times fixedDeltaTime, for example
            // 10 × fixedDeltaTime in the reversing case.
            Assert.Equal(force * Time.fixedDeltaTime, physics.cachedRigidbody.velocity.z, 4);
        }

        [Fact]
        public void InclinometerReadsRollAndPitchAndKeepsTheirPeaks()
        {
            var physics = Create<VehicleBase>();
            physics.gameObject.AddComponent<Chains>();
            IInclinometer inclinometer = Load(physics).GetInteriorComponent<IInclinometer>();

            // Euler x 5 and z -10 read as rolling 10 and pitching -5, both with their signs
            // flipped and with no frame run. After z 4, rolling reads -4, but the peaks keep 10
            // and 5, the size of the -5 pitch.
            physics.transform.rotation = Quaternion.Euler(5, 0, -10);
            Assert.Equal(10f, inclinometer.Rolling, 3);
            Assert.Equal(-5f, inclinometer.Pitching, 3);
            physics.transform.rotation = Quaternion.Euler(0, 0, 4);
            Assert.Equal(-4f, inclinometer.Rolling, 3);

            Assert.Equal(10f, inclinometer.MaxRolling, 3);
            Assert.Equal(5f, inclinometer.MaxPitching, 3);
        }

        [Fact]
        public void TransferControllerStoresPositionsAndRaisesItsEvents()
        {
            var physics = Create<VehicleBase>();
            physics.gameObject.AddComponent<Chains>();
            ITransfer transfer = Load(physics).GetInteriorComponent<ITransfer>();
            var events = new List<string>();
            transfer.OnTransfer += () => events.Add("transfer");
            transfer.OnDifferential += () => events.Add("differential");
            transfer.OnChains += () => events.Add("chains");

            transfer.SetTransferInput(TransferState.FourL);
            transfer.SetDifferentialBlock(true);
            // Four calls raise only three events, in call order, so SetFourL raises none of the
            // three.
            transfer.SetFourL(true);
            transfer.SetChains();

            Assert.Equal(TransferState.FourL, transfer.TransferPosition);
            Assert.True(transfer.DifferentialBlock);
            Assert.True(transfer.FourL);
            Assert.Equal(new[] { "transfer", "differential", "chains" }, events);
        }

        [Fact]
        public void PlainVehicleGetsTheEngineAndTheGrillDryerItCarriesButNoOtherPart()
        {
            var physics = Create<VehicleBase>();
            physics.gameObject.AddComponent<GrillDryControl>();
            Vehicle vehicle = Load(physics);
            IGrillDryControl grill = vehicle.GetInteriorComponent<IGrillDryControl>();

            grill.SetDryer(true);

            Assert.True(grill.GrillsAreDrying());
            // A bare VehicleBase still has a working engine; the grill dryer exists only because
            // GrillDryControl was added.
            Assert.True(vehicle.GetInteriorComponent<IEngine>().IsWorking());
            Assert.Null(vehicle.GetInteriorComponent<ITracks>());
            Assert.Null(vehicle.GetInteriorComponent<IDumper>());
            Assert.Null(vehicle.GetInteriorComponent<IRetarder>());
            Assert.Null(vehicle.GetInteriorComponent<IKickstand>());
            Assert.Null(vehicle.GetInteriorComponent<IInclinometer>());
            Assert.Null(vehicle.GetInteriorComponent<IExcavatorLoader>());
        }
    }
}
