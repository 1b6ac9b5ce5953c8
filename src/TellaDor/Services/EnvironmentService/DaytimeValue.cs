/*
 * Serialized entry of a DaytimeModifier, holding the sky hour as a float.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	public class DaytimeValue
	{
		[SerializeField] private float _daytimeHour;

		public float DaytimeHour { get { return _daytimeHour; } set { _daytimeHour = value; } }
	}
}
