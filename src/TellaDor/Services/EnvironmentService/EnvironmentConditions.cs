/*
 * Maps each weather to the intensities it can take. SUNNY takes only NONE, and the other four
 * weathers take LOW, MEDIUM and HIGH.
 */
using System.Collections.Generic;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The field is static readonly, so the reference is fixed, but its dictionary and lists stay
	/// mutable and are shared by every reader.
	/// </summary>
	public static class EnvironmentConditions
	{
		/// <summary>
		/// The intensities each weather takes.
		/// </summary>
		public static readonly Dictionary<TWeather, List<TIntensity>> IntensityDefault = new Dictionary<TWeather, List<TIntensity>>
		{
			{ TWeather.SUNNY, new List<TIntensity> { TIntensity.NONE } },
			{ TWeather.CLOUDY, new List<TIntensity> { TIntensity.LOW, TIntensity.MEDIUM, TIntensity.HIGH } },
			{ TWeather.RAINY, new List<TIntensity> { TIntensity.LOW, TIntensity.MEDIUM, TIntensity.HIGH } },
			{ TWeather.SNOWY, new List<TIntensity> { TIntensity.LOW, TIntensity.MEDIUM, TIntensity.HIGH } },
			{ TWeather.FOGGY, new List<TIntensity> { TIntensity.LOW, TIntensity.MEDIUM, TIntensity.HIGH } }
		};
	}
}
