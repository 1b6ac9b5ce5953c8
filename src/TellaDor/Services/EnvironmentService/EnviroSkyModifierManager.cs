/*
 * Switches EnviroSky to a preset's weather by name and copies its light-shaft intensity.
 */
namespace TellaDor.Services.EnvironmentService
{
	internal class EnviroSkyModifierManager
	{
		public void Apply(EnviroSkyModifier preset)
		{
			EnviroSky.instance.ChangeWeather(preset.WeatherPreset.Name);
			EnviroSky.instance.lightshaftsSettings.intensity = preset.LightShaftSettings.intensity;
		}
	}
}
