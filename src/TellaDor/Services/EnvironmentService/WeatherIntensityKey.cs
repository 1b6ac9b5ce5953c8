/*
 * Dictionary key for EnviroSky presets that identifies a weather and intensity pair, with a
 * readable Id such as "SUNNY NONE". Its comparer matches keys on both enum values and ignores Id
 * and IsExpanded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class WeatherIntensityKey
    {
		[SerializeField] private string _id;
        [SerializeField] private TWeather _weather;
		[SerializeField] private TIntensity _intensity;
		[SerializeField] private bool _isExpanded;

		public TWeather Weather { get { return _weather; } }
		public TIntensity Intensity { get { return _intensity; } }

		public string Id { get { return _id; } }

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set { _isExpanded = value; }
		}

		public class EqualityComparer : IEqualityComparer<WeatherIntensityKey>
		{
			public bool Equals(WeatherIntensityKey x, WeatherIntensityKey y)
			{
				return x == y || ((x.Weather == y.Weather) && (x.Intensity == y.Intensity));
			}

			public int GetHashCode(WeatherIntensityKey obj)
			{
				// XOR lets different pairs collide, such as 1 with 1 and 0 with 0, which both give
				// 0; Equals then tells them apart.
				return (int)obj.Weather ^ (int)obj.Intensity;
			}
		}

        /// <summary>
        /// The parameterless form yields SUNNY with NONE.
        /// </summary>
        public WeatherIntensityKey() 
		{
			ChangeKey(TWeather.SUNNY, TIntensity.NONE);
		}

		public WeatherIntensityKey(TWeather weather, TIntensity intensity)
		{
			ChangeKey(weather, intensity);
		}

		/// <summary>
		/// Changing the key rebuilds Id from both values, so the label always matches the fields.
		/// </summary>
		public void ChangeKey(TWeather weather, TIntensity intensity)
		{
			_id = weather + " " + intensity;
			_weather = weather;
			_intensity = intensity;

		}
	}
}
