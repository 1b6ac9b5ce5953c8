/*
 * Tests for machine interfaces read from a loaded Vehicle. Each interface is checked on whether it
 * passes an input into its control component or vehicle controller, given the engine-working flag,
 * enable switches, end stops and contacts. Each test builds an inactive vehicle with
 * VehicleScene.Create, sets the control fields it needs, then calls Load. Load sets the engine
 * flag, activates the object, runs one frame and returns the Vehicle to query. Calling SetEngine
 * after Load changes the flag for the later calls only.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Xunit;
using static TellaDor.Tests.VehicleDynamics.VehicleScene;

namespace TellaDor.Tests.VehicleDynamics
{
    public class MachineTests : SceneTest
    {
        [Fact]
        public void ExcavatorLoaderDrivesTheJointsOnlyWhileTheEngineWorksAndItIsEnabled()
        {
            var physics = Create<VehicleBase>();
            var control = physics.gameObject.AddComponent<ExcavatorLoaderControl>();
            // The joint's 30° local x rotation is what BoomLocalRotation reports below, and
            // boomPosition 0.5 is what BoomPosition reports.
            control.boomJoint = Child(physics, Quaternion.Euler(30, 0, 0));
            control.boomPosition = 0.5f;
            IExcavatorLoader loader = Load(physics).GetInteriorComponent<IExcavatorLoader>();

            // A negative front bucket input of -0.4 shows up as a close-pedal value of 0.4,
            // compared to five decimals, while the open pedal stays 0.
            loader.SetBoomInput(0.5f);
            loader.SetFrontBucketInput(-0.4f);
            Assert.Equal(0.5f, control.boomInput);
            Assert.True(loader.IsBoomMoving());
            Assert.Equal(0.5f, loader.BoomPosition);
            Assert.Equal(30f, loader.BoomLocalRotation.eulerAngles.x, 3);
            Assert.Equal(0f, loader.GetOpenBucketPedal());
            Assert.Equal(0.4f, loader.GetCloseBucketPedal(), 5);

            // With the loader disabled, the swing input leaves the control's value at 0.
            loader.Enabled = false;
            loader.SetSwingInput(1);
            Assert.Equal(0f, control.swingInput);
            loader.Enabled = true;
            // The engine flag is cleared after Load, so the next boom input is dropped and the
            // boom stops moving.
            SetEngine(physics, false);
            loader.SetBoomInput(0.5f);
            Assert.Equal(0f, control.boomInput);
            Assert.False(loader.IsBoomMoving());
        }

        /// <summary>
        /// Position 0 with input -1, or 1 with input 1, pushes into an end stop and gives no
        /// movement. Position 0.5 moves either way.
        /// </summary>
        [Theory]
        [InlineData(0f, -1f, false)]
        [InlineData(0.5f, -1f, true)]
        [InlineData(1f, 1f, false)]
        [InlineData(0.5f, 1f, true)]
        public void ExcavatorJointMovesOnlyWhileInputPushesAwayFromAnEndStop(float position, float input, bool moving)
        {
            var physics = Create<VehicleBase>();
            var control = physics.gameObject.AddComponent<ExcavatorLoaderControl>();
            control.armPosition = position;
            IExcavatorLoader loader = Load(physics).GetInteriorComponent<IExcavatorLoader>();

            loader.SetArmInput(input);

            Assert.Equal(moving, loader.IsArmMoving());
        }

        [Fact]
        public void AguilonModeBlocksRetractingTheRearBucketWhileTheShovelTouchesSomething()
        {
            var physics = Create<VehicleBase>();
            var control = physics.gameObject.AddComponent<ExcavatorLoaderControl>();
            // The shovel is a child joint with a RampCollider, and the contact messages below are
            // sent to it.
            GameObject shovel = Child(physics, Quaternion.identity).gameObject;
            shovel.AddComponent<RampCollider>();
            IExcavatorLoader loader = Load(physics).GetInteriorComponent<IExcavatorLoader>();
            var rock = new GameObject("Rock").AddComponent<BoxCollider>();

            // A trigger contact before aguilon mode is on does not block: the retract input of -1
            // passes.
            shovel.SendMessage("OnTriggerEnter", rock);
            loader.SetRearBucketInput(-1);
            Assert.Equal(-1f, control.rearBucketInput);

            loader.SetAguilonMode(true);
            // Once the collision starts, retract (-1) is zeroed even after the trigger exits,
            // while extend (+1) still passes. The block lasts until the collision ends.
            shovel.SendMessage("OnCollisionEnter", new Collision());
            shovel.SendMessage("OnTriggerExit", rock);
            loader.SetRearBucketInput(-1);
            Assert.Equal(0f, control.rearBucketInput);
            loader.SetRearBucketInput(1);
            Assert.Equal(1f, control.rearBucketInput);

            shovel.SendMessage("OnCollisionExit", new Collision());
            loader.SetRearBucketInput(-1);
            Assert.Equal(-1f, control.rearBucketInput);
        }

        /// <summary>
        /// Boom input passes only with engine and arm enabled. Bucket input passes only with
        /// engine, arm and bucket all enabled: arm off also zeroes the bucket. BoomPosition reads
        /// 0.3 in every row, engine off included.
        /// </summary>
        [Theory]
        [InlineData(true, true, true, 1f, 1f)]
        [InlineData(true, true, false, 1f, 0f)]
        [InlineData(true, false, true, 0f, 0f)]
        [InlineData(false, true, true, 0f, 0f)]
        public void WheelLoaderGatesBoomAndBucketOnEngineAndEnabledParts(bool engine, bool arm, bool bucket, float boomInput, float bucketInput)
        {
            var physics = Create<VehicleBase>();
            var control = physics.gameObject.AddComponent<WheelLoaderControl>();
            control.boomPosition = 0.3f;
            IWheelLoader loader = Load(physics, engine).GetInteriorComponent<IWheelLoader>();
            loader.ArmEnabled = arm;
            loader.BucketEnabled = bucket;

            loader.SetBoomInput(1);
            loader.SetBucketInput(1);

            Assert.Equal(boomInput, control.boomInput);
            Assert.Equal(bucketInput, control.bucketInput);
            Assert.Equal(0.3f, loader.BoomPosition);
        }

        [Fact]
        public void StabilizersMoveWhileTheEngineWorksAndInputPushesAwayFromTheirEnd()
        {
            var physics = Create<VehicleBase>();
            var control = physics.gameObject.AddComponent<StabilizersControl>();
            control.leftPosition = 1;
            control.rightPosition = 0.5f;
            // LeftPosition is compared with this joint's world position, which is set on the next
            // line.
            control.leftStabilizer.joint = Child(physics, Quaternion.identity);
            control.leftStabilizer.joint.position = new Vector3(-2, 0, 1);
            IStabilizers stabilizers = Load(physics).GetInteriorComponent<IStabilizers>();

            // The left stabilizer sits at its end (position 1). The input of 1 is still stored in
            // leftInput, but IsMoving stays false until the right one, at 0.5, gets -1.
            stabilizers.SetLeftInput(1);
            Assert.Equal(1f, control.leftInput);
            Assert.False(stabilizers.IsMoving());
            stabilizers.SetRightInput(-1);
            Assert.True(stabilizers.IsMoving());
            Assert.Equal(new Vector3(-2, 0, 1), stabilizers.LeftPosition);

            // With the engine flag cleared, the right input is zeroed and nothing moves.
            SetEngine(physics, false);
            stabilizers.SetRightInput(-1);
            Assert.Equal(0f, control.rightInput);
            Assert.False(stabilizers.IsMoving());
        }

        /// <summary>
        /// Both controller types pass the input only while the engine works and the tracks are not
        /// blocked. The right track receives the negated value, and LeftTrack reports the left
        /// value.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, 1f)]
        [InlineData(true, true, false, 1f)]
        [InlineData(true, false, false, 0f)]
        [InlineData(true, true, true, 0f)]
        public void TracksPassInputsOnlyWhileTheEngineWorksAndTheyAreNotBlocked(bool hydraulic, bool engine, bool blocked, float expected)
        {
            VehicleBase physics = hydraulic ? Create<VPHydraulicTrackedVehicleController>() : Create<VPTrackedVehicleController>();
            ITracks tracks = Load(physics, engine).GetInteriorComponent<ITracks>();
            tracks.IsBlocked = blocked;

            tracks.SetLeftTrackInput(1);
            tracks.SetRightTrackInput(-1);

            // Reads the track fields from whichever controller type this row created.
            float left = physics is VPTrackedVehicleController t ? t.leftTrackInput : ((VPHydraulicTrackedVehicleController)physics).leftTrackInput;
            float right = physics is VPTrackedVehicleController u ? u.rightTrackInput : ((VPHydraulicTrackedVehicleController)physics).rightTrackInput;
            Assert.Equal(expected, left);
            Assert.Equal(-expected, right);
            Assert.Equal(expected, tracks.LeftTrack);
        }

        [Fact]
        public void HydraulicRpmControlSetsFastIdleByModeBreakdownAndAutoIdle()
        {
            var physics = Create<VPHydraulicTrackedVehicleController>();
            // The energy provider is added before Load. Its delivered energy is changed later to
            // end idling.
            var energy = new EnergyProvider();
            physics.internalObjects.Add(energy);
            IHydraulicRPMControl rpm = Load(physics).GetInteriorComponent<IHydraulicRPMControl>();

            // HIGH_POWER gives a fast idle of 1950. Breakdown lowers it to 1600, and switching
            // breakdown off restores the mode's value.
            rpm.SetMode(HydraulicRPMControl.Mode.HIGH_POWER);
            Assert.Equal(1950f, physics.fastIdleRpm);
            rpm.SetBreakdownBehaviour(true);
            Assert.Equal(1600f, physics.fastIdleRpm);
            rpm.SetBreakdownBehaviour(false);
            // An accelerator of 0.5 puts 5000 on the throttle input channel.
            rpm.SetAccelerator(0.5f);
            Assert.Equal(5000, physics.data.Get(Channel.Input, InputData.Throttle));

            // Idling has not started after 145 frames but has after 155. It then sets the fast
            // idle to 1400. Delivered energy of 0.5 ends idling and returns to the mode's 1950.
            PlayIdle(rpm, 145);
            Assert.False(rpm.IsIdling);
            PlayIdle(rpm, 10);
            Assert.True(rpm.IsIdling);
            Assert.Equal(1400f, physics.fastIdleRpm);
            energy.sensorDeliveredEnergy = 0.5f;
            rpm.UpdateIdlingMode(true);
            Assert.False(rpm.IsIdling);
            Assert.Equal(1950f, physics.fastIdleRpm);
        }

        /// <summary>
        /// Each iteration runs one engine frame before updating the idling mode, so idle time
        /// builds up frame by frame.
        /// </summary>
        static void PlayIdle(IHydraulicRPMControl rpm, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.RunFrame();
                rpm.UpdateIdlingMode(true);
            }
        }

        /// <summary>
        /// ECO sets 1600 only while the engine works. With the engine off, the fast idle stays at
        /// 0.
        /// </summary>
        [Theory]
        [InlineData(HydraulicRPMControl.Mode.ECO, true, 1600f)]
        [InlineData(HydraulicRPMControl.Mode.ECO, false, 0f)]
        public void HydraulicRpmModeChangesOnlyWhileTheEngineWorks(HydraulicRPMControl.Mode mode, bool engine, float fastIdle)
        {
            var physics = Create<VPHydraulicTrackedVehicleController>();
            IHydraulicRPMControl rpm = Load(physics, engine).GetInteriorComponent<IHydraulicRPMControl>();

            rpm.SetMode(mode);

            Assert.Equal(fastIdle, physics.fastIdleRpm);
        }

        /// <summary>
        /// Loaded with the engine off, Rabbit still sets maxTrackRpm to 14 and Turtle to 7.
        /// </summary>
        [Fact]
        public void TrackVehicleRabbitTurtleControlSetsMaxTrackRpmWithoutTheEngine()
        {
            var physics = Create<VPHydraulicTrackedVehicleController>();
            physics.gameObject.AddComponent<TrackVehicleRabbitTurtleControl>();
            IRabbitTurtleControl control = Load(physics, false).GetInteriorComponent<IRabbitTurtleControl>();

            control.SetMode(RabbitTurtleControl.Mode.Rabbit);
            Assert.Equal(14f, physics.maxTrackRpm);
            control.SetMode(RabbitTurtleControl.Mode.Turtle);
            Assert.Equal(7f, physics.maxTrackRpm);
        }
    }
}
