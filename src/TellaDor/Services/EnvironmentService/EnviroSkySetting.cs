/*
 * A scenery asset that maps each weather and intensity pair to an EnviroSky preset. The
 * constructor seeds one empty entry for every default intensity of every weather.
 */
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	[CreateAssetMenu(fileName = "EnviroSkySetting.asset", menuName = "Enviro Sky Setting", order = 2000)]
	public class EnviroSkySetting : ScenerySetting
	{
		[SerializeField] private SerializeDictionaryEnviroSky _setting = new SerializeDictionaryEnviroSky();

		public SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier> Setting { get { return _setting; } }

		[Serializable]
		public class SerializeDictionaryEnviroSky : SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier>
		{
			public SerializeDictionaryEnviroSky() :
				base(new WeatherIntensityKey.EqualityComparer())
			{ }
		}

		public EnviroSkySetting()
		{

			// Casting each index to TWeather assumes the enum values run from 0 with no gaps.
			for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TWeather)).Length; i++)
			{
				EnvironmentParams.TWeather weather = (EnvironmentParams.TWeather)i;

				System.Collections.Generic.List<EnvironmentParams.TIntensity> intensities = EnvironmentConditions.IntensityDefault[weather];

				for (int j = 0; j < intensities.Count; j++)
				{
					EnvironmentParams.TIntensity intensity = intensities[j];
					WeatherIntensityKey key = new WeatherIntensityKey(weather, intensity);
					// The guard avoids a duplicate-key add when IntensityDefault lists the same
					// intensity twice for one weather.
					if (!Setting.ContainsKey(key))
					{
						Setting.Add(key, new EnviroSkyModifier());
					}
				}
			}
		}
	}
}
