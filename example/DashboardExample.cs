/*
 * Builds a dashboard scene from inactive objects, activates it, and then drives the panels through
 * the DataBus resolved from the SceneContext's container, plus one input button and one infraction
 * notice. Panel creates each panel with its handler and descriptor and fills every public field of
 * the descriptor by reflection with new Graphic children, so the descriptor's fields decide what a
 * panel contains. Values are written in three batches: the first is followed by 160 frames and the
 * second by one frame, while the third is printed with no frame after it. Print lists, per panel,
 * the graphics that are active and fully opaque.
 */
using System;
using System.Linq;
using System.Reflection;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using VehiclePhysics.Specialized;
using Zenject;

namespace Example
{
    /// <summary>
    /// The dashboard scene: a SceneContext with the services installer, a forklift, and one screen
    /// with every panel. The vehicle's telemetry writes the data bus, the cabin's device presses
    /// the dump-up button, and the example prints which icons show and what the texts read.
    /// </summary>
    public static class DashboardExample
    {
        public static void Run()
        {
            // Program runs the examples one after another in the same process, and each starts
            // with this call.
            EngineLoop.ClearScene();

            var contextObject = new GameObject("SceneContext");
            // Unity holds back Awake and OnEnable on components added to an inactive GameObject
            // until it is activated. So the installer is in the SceneContext's list before the
            // context can run, and the forklift and screen are wired the same way before they
            // wake.
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            context.Installers.Add(contextObject.AddComponent<ServicesInstaller>());

            var forklift = new GameObject("Fennorio LSP");
            forklift.SetActive(false);
            forklift.AddComponent<VPVehicleController>();
            forklift.AddComponent<VehicleStaticInfo>().maxSpeed = 12;
            var forks = new GameObject("Forks").transform;
            forks.SetParent(forklift.transform);
            // The Forks transform is kept in a local so that the second batch can move it
            // directly.
            forklift.AddComponent<Lifter>().forks = forks;
            forklift.AddComponent<Vehicle>();

            var screen = new GameObject("Screen");
            screen.SetActive(false);
            screen.AddComponent<HScreen>();
            // Each element is the panel's transform, returned by Panel as a Component so Print can
            // walk its children. The array order is the print order.
            var panels = new[]
            {
                Panel(screen, typeof(DPIndicatorsHandler), typeof(HDES_DP_Indicators)),
                Panel(screen, typeof(DPLightsHandler), typeof(HDES_DP_Lights)),
                Panel(screen, typeof(EH5000AutoSpeedModeHandler), typeof(HDES_EH5000_AutoSpeedMode)),
                Panel(screen, typeof(EH5000BrakeHandler), typeof(HDES_EH5000_Brakes)),
                Panel(screen, typeof(EH5000DumpHandler), typeof(HDES_EH5000_Dump)),
                Panel(screen, typeof(HCOM_FennorioLSP_ForkInfo), typeof(HDES_FennorioLSP_ForkInfo)),
                Panel(screen, typeof(HCOM_FennorioLSP_Indicators), typeof(HDES_FennorioLSP_Indicators)),
                Panel(screen, typeof(HCOM_FennorioLSP_WheelModeInfo), typeof(HDES_FennorioLSP_WheelModeInfo))
            };

            // The context is activated before the forklift and the screen. One frame is pumped
            // before anything is resolved or written.
            contextObject.SetActive(true);
            forklift.SetActive(true);
            screen.SetActive(true);
            EngineLoop.RunFrame();

            // Values are stored boxed, and DataBus compares them with Equals, so a key written
            // once as int and later as float counts as a change even if the number is the same.
            var bus = context.Container.Resolve<DataBus>();
            bus.WriteValue(DataBusKey.IgnitionKey, 0);
            bus.WriteValue(DataBusKey.EngineRunning, true);
            bus.WriteValue(DataBusKey.HandBrake, true);
            bus.WriteValue(DataBusKey.FillRate, 65f);
            bus.WriteValue(DataBusKey.AutoSpeedMode, (int)VPDieselElectricController.AutoSpeedMode.Cruise);
            bus.WriteValue(DataBusKey.FullBeamLights, true);
            bus.WriteValue(DataBusKey.LeftBlinkerLights, true);
            bus.WriteValue(DataBusKey.FLWheelMode, (int)LateralForkliftWheelMode.Mode_180);
            bus.WriteValue(DataBusKey.AutomaticGear, (int)GearboxAutomaticGear.D);
            bus.WriteValue(DataBusKey.Breakdown, new Breakdown(Id.Overheating, true));
            // The Time.time printed at the end includes these 160 frames under the first batch's
            // values.
            EngineLoop.RunFrames(160);

            bus.WriteValue(DataBusKey.Retarder, 40);
            bus.WriteValue(DataBusKey.RetarderPedal, 1f);
            bus.WriteValue(DataBusKey.IsSpeedSetActive, true);
            bus.WriteValue(DataBusKey.TargetSpeedInKmH, 32.6f);
            bus.WriteValue(DataBusKey.MotionWheelCurrentAngle, 20f);
            // The forks are raised 0.005 and one frame runs before the third batch.
            forks.localPosition = new Vector3(0, 0.005f, 0);
            EngineLoop.RunFrame();
            // No frame runs after this batch, the button press or the infraction notice. Only
            // reactions that happen inside the write or call itself can appear in the printout.
            bus.WriteValue(DataBusKey.Velocity, 3f);
            bus.WriteValue(DataBusKey.Lift, 0.4f);
            bus.WriteValue(DataBusKey.MassLoaded, 1200);
            ((InputService)context.Container.Resolve<IInputService>()).SetButton(394, true);
            context.Container.Resolve<IInfractionService>().NotifyInfraction(new InfractionEventData(InfractionId.Collision));

            Console.WriteLine($"Dashboard after the lamp checks, at {Time.time:F2} s:");
            foreach (Component panel in panels)
                Print(panel);
        }

        /// <summary>
        /// Adds a child of screen named after the handler type, then the handler, then the
        /// descriptor. GetFields() with no flags returns public fields only. A BarDescriptor field
        /// gets five Images named after the field plus 0 to 4, with MaxValue 100 and MinValue left
        /// at 0. A Text[] field gets one Text named KmH. Any other field gets one component of the
        /// field's own type, which must derive from Graphic or the cast in Graphic throws.
        /// </summary>
        static Component Panel(GameObject screen, Type handler, Type descriptorType)
        {
            var panel = new GameObject(handler.Name);
            panel.transform.SetParent(screen.transform);
            // The screen is still inactive, so neither component wakes before the descriptor
            // fields below are filled.
            panel.AddComponent(handler);
            Component descriptor = panel.AddComponent(descriptorType);
            foreach (FieldInfo field in descriptorType.GetFields())
            {
                if (field.FieldType == typeof(BarDescriptor))
                    field.SetValue(descriptor, new BarDescriptor { BarComponents = Enumerable.Range(0, 5).Select(i => (Image)Graphic(panel, field.Name + i, typeof(Image))).ToArray(), MaxValue = 100 });
                else if (field.FieldType == typeof(Text[]))
                    field.SetValue(descriptor, new[] { (Text)Graphic(panel, "KmH", typeof(Text)) });
                else
                    field.SetValue(descriptor, Graphic(panel, field.Name, field.FieldType));
            }
            return panel.transform;
        }

        /// <summary>
        /// Every Text starts empty except KmH, which reads km/h, so any other non-empty text in the
        /// printout was written by the code under test.
        /// </summary>
        static Graphic Graphic(GameObject panel, string name, Type type)
        {
            var go = new GameObject(name);
            go.transform.SetParent(panel.transform);
            Graphic graphic = (Graphic)go.AddComponent(type);
            if (graphic is Text text)
                text.text = name == "KmH" ? "km/h" : "";
            return graphic;
        }

        /// <summary>
        /// Includes inactive children, then keeps only those active in the hierarchy with alpha
        /// exactly 1. A Text prints as name='text'. An Image with fillAmount below 1 prints as
        /// name(fill), for example FuelBar2(0.25); fillAmount defaults to 1. Any other graphic with
        /// a non-zero z rotation prints as name@angle, and the rest print their name alone. A Text
        /// is never checked for rotation, and a partly filled Image is never checked for rotation.
        /// </summary>
        static void Print(Component panel)
        {
            var shown = panel.GetComponentsInChildren<Graphic>(true)
                .Where(g => g.gameObject.activeInHierarchy && g.color.a == 1)
                .Select(g => g is Text t ? $"{g.name}='{t.text}'"
                    : g is Image i && i.fillAmount < 1 ? $"{g.name}({i.fillAmount:F2})"
                    : g.rectTransform.localEulerAngles.z != 0 ? $"{g.name}@{g.rectTransform.localEulerAngles.z:F0}deg" : g.name);
            Console.WriteLine($"  {panel.name}: {string.Join(" ", shown)}");
        }
    }
}
