// Stand-in for the Enviro sky and weather asset's weather state of EnviroSky (not served by any
// registry): the presets it holds, the weather prefabs made from them and the current preset.
using System;
using System.Collections.Generic;

[Serializable]
public class EnviroWeather
{
    public List<EnviroWeatherPreset> WeatherPresets = new List<EnviroWeatherPreset>();
    public List<EnviroWeatherPrefab> WeatherPrefabs = new List<EnviroWeatherPrefab>();
    public EnviroWeatherPreset CurrentWeatherPreset;
}
