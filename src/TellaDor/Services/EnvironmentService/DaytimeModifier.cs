using Assets.tellador.CommonTools.Utils;
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The daytime modifier of a scenery: the hour of the sky for each daytime.
	/// </summary>
	[Serializable]
	public class DaytimeModifier : ModifierEnvironment
	{
		[SerializeField] private SerializeDictionary<EnvironmentParams.TDaytime, DaytimeValue> _dictionary = new SerializeDictionary<EnvironmentParams.TDaytime, DaytimeValue>();

		public SerializeDictionary<EnvironmentParams.TDaytime, DaytimeValue> Dictionary { get { return _dictionary; } }

		public DaytimeModifier() : base(EnvironmentParams.TModifiers.DAYTIME)
		{
		}
	}
}
