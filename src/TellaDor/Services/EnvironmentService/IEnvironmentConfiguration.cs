using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The environment an exercise runs in: daytime, weather with its intensity, and the
	/// modifiers that are on.
	/// </summary>
	public interface IEnvironmentConfiguration
	{
		EnvironmentParams.TDaytime CurrentDaytime { get; }
		EnvironmentParams.TWeather CurrentWeather { get; }
		EnvironmentParams.TIntensity CurrentIntensity { get; }
		List<EnvironmentParams.TModifiers> ActiveModifiers { get; }
	}
}
