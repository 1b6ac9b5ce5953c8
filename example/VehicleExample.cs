/*
 * Builds an excavator and a hauler while both are inactive, activates them and runs one frame.
 * They are then driven only through interfaces from Vehicle.GetInteriorComponent, and the physics
 * controllers' fields and bus channels are printed to show the result. The excavator's boom input
 * is set before and after EngineWorking is written as 1 on its data, so the two printed inputs can
 * be compared. Then 160 frames run with UpdateIdlingMode(true) after each one, and the hauler's
 * brakes, speed limiter and floating dump are set, each group followed by a frame.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace Example
{
    /// <summary>
    /// The vehicle scene: an excavator on hydraulic tracks and a diesel-electric hauler. The cabin
    /// plays the controls; the vehicle physics reports its engine working on its data bus.
    /// </summary>
    public static class VehicleExample
    {
        public static void Run()
        {
            EngineLoop.ClearScene();

            var excavatorObject = new GameObject("Excavator");
            excavatorObject.SetActive(false);
            excavatorObject.AddComponent<Rigidbody>();
            var excavatorPhysics = excavatorObject.AddComponent<VPHydraulicTrackedVehicleController>();
            // The energy provider joins the controller's internal objects before activation.
            excavatorPhysics.internalObjects.Add(new EnergyProvider());
            var excavatorControl = excavatorObject.AddComponent<ExcavatorLoaderControl>();
            // The boom starts at position 0.4 with its joint turned 25 degrees about x, and the
            // later print reads both back through the loader.
            excavatorControl.boomPosition = 0.4f;
            excavatorControl.boomJoint = new GameObject("Boom").transform;
            excavatorControl.boomJoint.SetParent(excavatorObject.transform);
            excavatorControl.boomJoint.localRotation = Quaternion.Euler(25, 0, 0);
            excavatorObject.AddComponent<TrackVehicleRabbitTurtleControl>();
            var excavator = excavatorObject.AddComponent<Vehicle>();

            var haulerObject = new GameObject("Hauler");
            haulerObject.SetActive(false);
            haulerObject.AddComponent<Rigidbody>();
            var haulerPhysics = haulerObject.AddComponent<VPDieselElectricController>();
            // The reverse limit of 8 kph is printed before and after the floating dump is switched
            // on, so any change shows between the two lines.
            haulerPhysics.reverseSpeedLimitKph = 8;
            // These torques, 90000 and 120000, are read back at the end through IRetarder as
            // MaxTorque and PeakTorque.
            var retarderSettings = new VehiclePhysics.Retarder.Settings { maxTorque = 90000, peakTorque = 120000 };
            haulerPhysics.internalObjects.Add(new VehiclePhysics.Retarder { settings = retarderSettings });
            var hauler = haulerObject.AddComponent<Vehicle>();

            excavatorObject.SetActive(true);
            haulerObject.SetActive(true);
            EngineLoop.RunFrame();

            var loader = excavator.GetInteriorComponent<IExcavatorLoader>();
            loader.SetBoomInput(0.8f);
            Console.WriteLine($"Excavator, engine off: boom input {excavatorControl.boomInput}");

            // EngineWorking is written on the Vehicle channel of the controller's data before the
            // second boom input.
            excavatorPhysics.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
            loader.SetBoomInput(0.8f);
            var tracks = excavator.GetInteriorComponent<ITracks>();
            // The tracks are given opposite inputs, 1 and -1.
            tracks.SetLeftTrackInput(1);
            tracks.SetRightTrackInput(-1);
            excavator.GetInteriorComponent<IRabbitTurtleControl>().SetMode(RabbitTurtleControl.Mode.Rabbit);
            var rpm = excavator.GetInteriorComponent<IHydraulicRPMControl>();
            rpm.SetMode(HydraulicRPMControl.Mode.HIGH_POWER);
            rpm.SetAccelerator(0.6f);
            Console.WriteLine($"Excavator, engine on: boom input {excavatorControl.boomInput}, moving {loader.IsBoomMoving()}, boom at {loader.BoomPosition} ({loader.BoomLocalRotation.eulerAngles.x:F0} deg)");
            Console.WriteLine($"  tracks {excavatorPhysics.leftTrackInput}/{excavatorPhysics.rightTrackInput}, max track rpm {excavatorPhysics.maxTrackRpm}, fast idle {excavatorPhysics.fastIdleRpm} rpm, throttle on bus {excavatorPhysics.data.Get(Channel.Input, InputData.Throttle)}");
            // UpdateIdlingMode(true) is called after every one of the 160 frames, and the
            // Time.time printed afterwards includes them.
            for (int i = 0; i < 160; i++)
            {
                EngineLoop.RunFrame();
                rpm.UpdateIdlingMode(true);
            }
            Console.WriteLine($"  after {Time.time:F1} s without demand: idling {rpm.IsIdling}, fast idle {excavatorPhysics.fastIdleRpm} rpm");

            // The hauler's engine is marked as working in the same way before its brakes and
            // limiter are set.
            haulerPhysics.data.Set(Channel.Vehicle, VehicleData.EngineWorking, 1);
            var brakes = hauler.GetInteriorComponent<IRigidFrameHaulerBrakes>();
            brakes.ParkingBrake = true;
            brakes.ServiceBrake = 0.5f;
            brakes.RetarderPedal = 0.1f;
            hauler.GetInteriorComponent<ISafetySpeedLimiter>().IsSpeedControlEnabled = true;
            EngineLoop.RunFrame();
            Console.WriteLine($"Hauler: parking brake {haulerPhysics.parkingBrakeSwitch}, bus retarder {haulerPhysics.data.Get(Channel.Input, 2)}, service {haulerPhysics.data.Get(Channel.Input, 4)}");
            Console.WriteLine($"  forward limit {haulerPhysics.forwardSpeedLimitKph} kph ({haulerPhysics.forwardSpeedLimit}), reverse limit {haulerPhysics.reverseSpeedLimitKph} kph");
            ((Dumper)hauler.GetInteriorComponent<IDumper>()).FloatingDump = true;
            // One more frame runs between enabling the floating dump and reading the limits.
            EngineLoop.RunFrame();
            var retarder = hauler.GetInteriorComponent<IRetarder>();
            Console.WriteLine($"  floating dump: forward limited {haulerPhysics.forwardSpeedLimit}, reverse limit {haulerPhysics.reverseSpeedLimitKph} kph; retarder {retarder.MaxTorque}/{retarder.PeakTorque} Nm");
        }
    }
}
