// Stand-in for the Enviro sky and weather asset's EnviroLightShaftsSettings (not served by any
// registry): the strength of the light shafts.
using System;

[Serializable]
public class EnviroLightShaftsSettings
{
    public float intensity;
}
