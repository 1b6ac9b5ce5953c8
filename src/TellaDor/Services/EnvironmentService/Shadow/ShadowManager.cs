/*
 * Applies daytime shadow presets from the scenery's ShadowSetting to Unity QualitySettings. Tunnel
 * mode is a flag that is toggled or cleared, then the last applied daytime is re-applied with a
 * longer shadow distance.
 */
using TellaDor.Services.SceneryService;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService.Shadow
{
	public class ShadowManager : EnvironmentBridgeManager, IShadowManager
	{
		ShadowSetting _shadowSetting = null;
		private bool usingTunnelDistance;
		/// <summary>
		/// Keeps the daytime of the last successful Apply. Until then it holds the enum's default
		/// value, which the tunnel methods re-apply.
		/// </summary>
		private TDaytime lastDaytime;

		public ShadowManager(ISceneryService sceneryService) : base (sceneryService) 
		{
		}

		protected override void OnSceneryServiceReady(IService service)
		{
			_shadowSetting = _sceneryService.GetScenerySetting<ShadowSetting>();
			// Readiness is signalled only after the setting is loaded. Apply still checks for a
			// null setting because the scenery may not define one.
			SendBridgeReady();
		}

		public override void Apply(TDaytime daytime)
		{
			if (_shadowSetting.IsNull())
			{
				Debug.LogWarning("No se ha definido el ShadowSetting");
				return;
			}

			ShadowKey key = new ShadowKey(daytime);
			if (_shadowSetting.Setting.TryGetValue(key, out ShadowValue preset))
			{
				// Stored only when a preset exists, so the tunnel methods re-apply the last
				// daytime that actually took effect.
				lastDaytime = daytime;
				// In tunnel mode TunnelDistanceMultiplier is added to the preset distance, so a
				// distance of 150 with a value of 50 gives 200.
				QualitySettings.shadowDistance = usingTunnelDistance ? preset.ShadowDistance + _shadowSetting.TunnelDistanceMultiplier : preset.ShadowDistance;
				QualitySettings.shadowCascades = (int)preset.ShadowCascades;
				QualitySettings.shadowCascade2Split = preset.ShadowCascade2Split;
				QualitySettings.shadowCascade4Split = preset.ShadowCascade4Split;
			}
			else
			{
				Debug.LogWarning(string.Format("No se ha encontrado definido el preset de shadow para la siguiente configuración {0}", daytime));
			}
		}

		public void ToggleTunnelDistance()
		{
			usingTunnelDistance = !usingTunnelDistance;
			Apply(lastDaytime);
		}

		/// <summary>
		/// Unlike the toggle, this always leaves tunnel mode off, however many times it is called.
		/// </summary>
		public void OutOfTunnel()
		{
			usingTunnelDistance = false;
			Apply(lastDaytime);
		}
	}
}
