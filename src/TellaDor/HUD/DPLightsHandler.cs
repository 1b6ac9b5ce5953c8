/*
 * Registers the light indicator images under the data-bus keys they mirror, keeps them in step
 * with those keys, and animates the blinkers every frame. InitDict and the subscriptions cover the
 * same five keys, which are handled by the inherited ApplyOnPanel. The two blinkers are in neither
 * and are driven only from Update through CheckBlinkers. DisplayIndicators draws from current bus
 * values, whereas ForceDisplayIndicators sets all seven images to one state.
 */
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class DPLightsHandler : MSPLightsHandler
    {
        private HDES_DP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_DP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();

            // Key and image names are crossed: FullBeamLights drives the BeamLights image and
            // BeamLights drives CrossLights, and DisplayIndicators uses the same pairing, so keep
            // them matched.
            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.BeamLights, _descLights.CrossLights);
            AddSprite(DataBusKey.FrontFogLights, _descLights.FrontFogLights);
            AddSprite(DataBusKey.RearFogLights, _descLights.RearFogLights);
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            //Lights
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            //Lights
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
        }

        /// <summary>
        /// state is the fallback passed to GetValue for keys that have no value yet, so state true
        /// lights an unset indicator and false hides it.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights,
                GetValue<bool>(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.CrossLights,
                GetValue<bool>(DataBusKey.BeamLights, state));
            SetActive(_descLights.FrontFogLights,
                GetValue<bool>(DataBusKey.FrontFogLights, state));
            SetActive(_descLights.RearFogLights,
                GetValue<bool>(DataBusKey.RearFogLights, state));
            SetActive(_descLights.LeftBlinker,
                GetValue<bool>(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker,
                GetValue<bool>(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.Warning,
                GetValue<bool>(DataBusKey.WarningLights, state));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.CrossLights, state);
            SetActive(_descLights.FrontFogLights, state);
            SetActive(_descLights.RearFogLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.Warning, state);
        }

         /// <summary>
         /// Unity calls this once per frame, so the blinker images are re-evaluated by
         /// CheckBlinkers continually instead of through bus events.
         /// </summary>
         private void Update()
         {
            CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
         }
    }
}
