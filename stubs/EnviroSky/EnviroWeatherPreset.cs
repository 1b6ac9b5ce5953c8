// Stand-in for the Enviro sky and weather asset's EnviroWeatherPreset (not served by any registry):
// a weather asset, known by its name, with the effects it shows.
using System.Collections.Generic;
using UnityEngine;

public class EnviroWeatherPreset : ScriptableObject
{
    public string Name;
    public List<EnviroWeatherEffects> effectSystems = new List<EnviroWeatherEffects>();
}
