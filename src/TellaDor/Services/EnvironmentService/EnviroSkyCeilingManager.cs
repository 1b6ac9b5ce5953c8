using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Hides the particles of the weather shown while the camera is under a ceiling, and shows
	/// them again once it is out.
	/// </summary>
	internal class EnviroSkyCeilingManager
	{
		private bool _underCeiling;
		private EnviroWeatherPreset _preset;

		/// <summary>
		/// Takes the preset about to be shown, with its particles hidden if under a ceiling.
		/// </summary>
		public void CheckCeiling(EnviroWeatherPreset preset)
		{
			_preset = preset;
			ShowParticles();
		}

		public void OnCeilingChanged(bool underCeiling)
		{
			_underCeiling = underCeiling;
			ShowParticles();
		}

		private void ShowParticles()
		{
			foreach (EnviroWeatherPrefab weatherPrefab in EnviroSky.instance.Weather.WeatherPrefabs)
			{
				if (weatherPrefab.weatherPreset != _preset)
				{
					continue;
				}

				foreach (ParticleSystem particle in weatherPrefab.effectSystems)
				{
					particle.gameObject.SetActive(!_underCeiling);
				}
			}
		}
	}
}
