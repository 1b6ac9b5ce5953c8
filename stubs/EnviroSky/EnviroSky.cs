// Stand-in for the Enviro sky and weather asset's EnviroSky (not served by any registry): the sky
// of the scene, reachable through the static instance once it wakes. When it starts it makes the
// effects holder (with its "VFX" child), the direct volume light and one weather prefab per weather
// preset it holds, with copies of the preset's effect particle systems under the "VFX" child.
// It keeps the time of day it is given and shows the weather prefab of the preset it changes to.
// Nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class EnviroSky : MonoBehaviour
{
    public static EnviroSky instance;

    public EnviroWeather Weather = new EnviroWeather();
    public EnviroLightShaftsSettings lightshaftsSettings = new EnviroLightShaftsSettings();
    public GameObject EffectsHolder;
    public Light directVolumeLight;

    public float InternalTimeOfDay { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        EffectsHolder = new GameObject("Enviro Effects");
        Transform vfx = new GameObject("VFX").transform;
        vfx.SetParent(EffectsHolder.transform, false);
        directVolumeLight = new GameObject("Direct Volume Light").AddComponent<Light>();

        foreach (EnviroWeatherPreset preset in Weather.WeatherPresets)
        {
            var weatherPrefab = new GameObject(preset.Name).AddComponent<EnviroWeatherPrefab>();
            weatherPrefab.transform.SetParent(vfx, false);
            weatherPrefab.weatherPreset = preset;
            foreach (EnviroWeatherEffects effect in preset.effectSystems)
            {
                GameObject system = Instantiate(effect.prefab, weatherPrefab.transform);
                system.SetActive(true);
                weatherPrefab.effectSystems.AddRange(system.GetComponentsInChildren<ParticleSystem>(true));
            }
            weatherPrefab.gameObject.SetActive(preset == Weather.CurrentWeatherPreset);
            Weather.WeatherPrefabs.Add(weatherPrefab);
        }
    }

    public void SetInternalTimeOfDay(float hours)
    {
        InternalTimeOfDay = hours;
    }

    /// <summary>
    /// Switches to the held preset of that name and shows only its weather prefab; an unknown name
    /// changes nothing.
    /// </summary>
    public void ChangeWeather(string weatherName)
    {
        EnviroWeatherPreset preset = Weather.WeatherPresets.Find(p => p.Name == weatherName);
        if (preset == null)
            return;
        Weather.CurrentWeatherPreset = preset;
        foreach (EnviroWeatherPrefab weatherPrefab in Weather.WeatherPrefabs)
            weatherPrefab.gameObject.SetActive(weatherPrefab.weatherPreset == preset);
    }
}
