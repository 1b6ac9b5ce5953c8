/*
 * Pairs an EnviroSky weather preset with light-shaft settings as one serializable value in
 * EnviroSkySetting. The constructor always gives it non-null light-shaft settings.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	public class EnviroSkyModifier
	{
		[SerializeField] private EnviroWeatherPreset _weatherPreset;
		[SerializeField] private EnviroLightShaftsSettings _lightShaftSettings;

		public EnviroWeatherPreset WeatherPreset
		{
			get { return _weatherPreset; }
			set { _weatherPreset = value; }
		}

		public EnviroLightShaftsSettings LightShaftSettings
		{
			get { return _lightShaftSettings; }
			set { _lightShaftSettings = value; }
		}

		public EnviroSkyModifier()
		{
			LightShaftSettings = new EnviroLightShaftsSettings();
		}
	}
}
