/*
 * A scenery asset holding one shadow preset per daytime plus a tunnel distance value used by
 * ShadowManager. The constructor seeds a default entry for each daytime that is missing.
 */
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
	[Serializable]
	[CreateAssetMenu(fileName = "ShadowSetting.asset", menuName = "Shadow Setting", order = 2000)]
	public class ShadowSetting : ScenerySetting
	{
		[SerializeField] private float _tunnelDistanceMultiplier;
		[SerializeField] private SerializeDictionaryShadow _setting = new SerializeDictionaryShadow();

		public SerializeDictionary<ShadowKey, ShadowValue> Setting { get { return _setting; } }
		public float TunnelDistanceMultiplier { get { return _tunnelDistanceMultiplier; } set { _tunnelDistanceMultiplier = value; } }

		[Serializable]
		public class SerializeDictionaryShadow : SerializeDictionary<ShadowKey, ShadowValue>
		{
			public SerializeDictionaryShadow() :
				base(new ShadowKey.EqualityComparer())
			{ }
		}

		public ShadowSetting()
		{
			// Casting each index to TDaytime assumes the enum values run from 0 with no gaps; with
			// three names, the keys are 0, 1 and 2.
			for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
			{
				ShadowKey key = new ShadowKey((EnvironmentParams.TDaytime)i);
				// ContainsKey uses ShadowKey's comparer, so an existing entry for the same daytime
				// is kept.
				if (!Setting.ContainsKey(key))
				{
					Setting.Add(key, new ShadowValue());
				}
			}
		}
	}
}
