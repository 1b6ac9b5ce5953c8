using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// A configuration as it is set; a new one is a sunny day with no modifier on.
	/// </summary>
	public class EnvironmentConfiguration : IEnvironmentConfiguration
	{
		public EnvironmentParams.TDaytime CurrentDaytime { get; set; } = EnvironmentParams.TDaytime.Day;
		public EnvironmentParams.TWeather CurrentWeather { get; set; } = EnvironmentParams.TWeather.SUNNY;
		public EnvironmentParams.TIntensity CurrentIntensity { get; set; } = EnvironmentParams.TIntensity.NONE;
		public List<EnvironmentParams.TModifiers> ActiveModifiers { get; } = new List<EnvironmentParams.TModifiers>();
	}
}
