// Stand-in for the Enviro sky and weather asset's EnviroWeatherPrefab (not served by any registry):
// the object EnviroSky makes for a weather preset, with the particle systems of its effects.
using System.Collections.Generic;
using UnityEngine;

public class EnviroWeatherPrefab : MonoBehaviour
{
    public EnviroWeatherPreset weatherPreset;
    public List<ParticleSystem> effectSystems = new List<ParticleSystem>();
}
