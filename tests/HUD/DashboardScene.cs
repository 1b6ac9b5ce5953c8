/*
 * Gives the HUD tests one scene per test: panels are added while everything is inactive, then Load
 * wakes the whole scene and runs a frame. After that, Write pushes values onto the container's
 * DataBus and Seconds advances the engine loop. Shown and Lit define what counts as visible for
 * every assertion.
 */
using System;
using System.Linq;
using System.Reflection;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Tests.HUD
{
    /// <summary>
    /// Builds a dashboard scene as Unity loads one: a SceneContext with the services installer, a
    /// screen with panels whose descriptors hold one image or text per field (five segments per
    /// bar, from 0 to 100), all built inactive, then the context activated first and the rest after.
    /// </summary>
    public class DashboardScene
    {
        readonly SceneContext _context;
        readonly GameObject _screen = new GameObject("Screen");

        /// <summary>
        /// Both roots start inactive, so nothing wakes before Load, and the installer is in the
        /// context's list before the context first runs.
        /// </summary>
        public DashboardScene()
        {
            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            _context = contextObject.AddComponent<SceneContext>();
            _context.Installers.Add(contextObject.AddComponent<ServicesInstaller>());
            _screen.SetActive(false);
            _screen.AddComponent<HScreen>();
        }

        public DataBus Bus => _context.Container.Resolve<DataBus>();

        public T Resolve<T>() => _context.Container.Resolve<T>();

        public TDescriptor Panel<THandler, TDescriptor>() where THandler : TruckPanelHandler where TDescriptor : Component
        {
            return (TDescriptor)Panel(typeof(THandler), typeof(TDescriptor));
        }

        public Component Panel(Type handler, Type descriptorType)
        {
            var panel = new GameObject(handler.Name);
            panel.transform.SetParent(_screen.transform);
            panel.AddComponent(handler);
            Component descriptor = panel.AddComponent(descriptorType);
            // Every public field is filled, and each graphic is named after its field plus an
            // index for arrays and bars; these names are what the tests' shown lists hold.
            foreach (FieldInfo field in descriptorType.GetFields())
            {
                if (field.FieldType == typeof(BarDescriptor))
                    field.SetValue(descriptor, new BarDescriptor { BarComponents = Enumerable.Range(0, 5).Select(i => Graphic<Image>(panel, field.Name + i)).ToArray(), MaxValue = 100 });
                else if (field.FieldType == typeof(Text[]))
                    field.SetValue(descriptor, new[] { Graphic<Text>(panel, field.Name + 0), Graphic<Text>(panel, field.Name + 1) });
                else
                    field.SetValue(descriptor, Graphic(panel, field.Name, field.FieldType));
            }
            return descriptor;
        }

        static T Graphic<T>(GameObject panel, string name) where T : Graphic
        {
            return (T)Graphic(panel, name, typeof(T));
        }

        static Graphic Graphic(GameObject panel, string name, Type type)
        {
            var go = new GameObject(name);
            go.transform.SetParent(panel.transform);
            return (Graphic)go.AddComponent(type);
        }

        public void Load()
        {
            // The context is activated first so it can install and inject before the other objects
            // wake. FindObjectsOfType with true also finds inactive objects, including any a test
            // built outside the screen.
            _context.gameObject.SetActive(true);
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
                go.SetActive(true);
            EngineLoop.RunFrame();
        }

        public void Write(DataBusKey key, object value)
        {
            Bus.WriteValue(key, value);
        }

        public static void Seconds(float seconds)
        {
            // Counts whole 0.02 s frames rounded up, so 0.05 s runs 3 frames.
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / 0.02f));
        }

        public static bool Shown(Graphic graphic)
        {
            // Only an object active in the hierarchy with alpha exactly 1 counts; a partly faded
            // graphic is treated as hidden.
            return graphic.gameObject.activeInHierarchy && graphic.color.a == 1;
        }

        public static int Lit(Component panel)
        {
            return panel.GetComponentsInChildren<Graphic>(true).Count(Shown);
        }
    }
}
