// Stand-in for the Enviro sky and weather asset's EnviroWeatherEffects (not served by any
// registry): one effect of a weather preset, the prefab holding its particle system.
using System;
using UnityEngine;

[Serializable]
public class EnviroWeatherEffects
{
    public GameObject prefab;
}
