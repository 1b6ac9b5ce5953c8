using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// A set of lights, the ones under this object, switched together.
	/// </summary>
	public class LightSetController : MonoBehaviour
	{
		public void TurnOn()
		{
			SetLights(true);
		}

		public void TurnOff()
		{
			SetLights(false);
		}

		private void SetLights(bool on)
		{
			foreach (Light light in GetComponentsInChildren<Light>(true))
			{
				light.enabled = on;
			}
		}
	}
}
