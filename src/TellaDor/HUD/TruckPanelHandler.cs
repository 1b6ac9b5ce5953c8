using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the dashboard panels: initialised by its screen, it fills its sprite lists,
    /// subscribes to the data bus and sets its first values; it unsubscribes when destroyed.
    /// </summary>
    public abstract class TruckPanelHandler : MonoBehaviour
    {
        [Inject] protected DataBus databus;
        [Inject] protected ICoroutineService coroutineService;
        [Inject] protected IVehicleService vehicleService;

        protected readonly Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        protected IHScreen screen;
        protected IHComponentDescriptor descriptor;

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            this.screen = screen;
            this.descriptor = descriptor;

            InitDict();
            SubscribeToBus();
            SetInitialValues();
        }

        protected virtual void InitDict()
        {
        }

        protected virtual void SubscribeToBus()
        {
        }

        protected virtual void UnsubscribeToBus()
        {
        }

        protected virtual void SetInitialValues()
        {
        }

        protected void AddSprite(DataBusKey key, Image image)
        {
            if (!sprites.TryGetValue(key, out List<Image> images))
            {
                images = new List<Image>();
                sprites[key] = images;
            }
            images.Add(image);
        }

        /// <summary>
        /// Shows the images registered for the key when its value is true, hides them otherwise.
        /// </summary>
        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            foreach (Image im in sprites[dataBusObject.Id])
            {
                SetActive(im, (bool)dataBusObject.Value);
            }
        }

        /// <summary>
        /// The value on the bus for the key, or the fallback when none was written; an enum is
        /// read back from the int the bus carries.
        /// </summary>
        protected T GetValue<T>(DataBusKey key, T fallback)
        {
            if (!databus.TryGetValue(key, out object value))
            {
                return fallback;
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.ToObject(typeof(T), value);
            }
            return (T)value;
        }

        /// <summary>
        /// Shows the graphic with alpha 1 or hides it with alpha 0, keeping its color.
        /// </summary>
        protected void SetActive(Graphic graphic, bool active)
        {
            Color color = graphic.color;
            color.a = active ? 1f : 0f;
            graphic.color = color;
        }

        /// <summary>
        /// Only a handler its screen initialised has subscribed.
        /// </summary>
        private void OnDestroy()
        {
            if (screen != null)
            {
                UnsubscribeToBus();
            }
        }
    }
}
