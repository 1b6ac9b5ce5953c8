/*
 * Dictionary key for shadow presets that identifies a daytime. Its EqualityComparer matches keys
 * by Daytime alone, so Id and IsExpanded do not affect lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
	[Serializable]
	public class ShadowKey
	{
		[SerializeField] private string _id;
		[SerializeField] private EnvironmentParams.TDaytime _daytime;
		[SerializeField] private bool _isExpanded;

		public string Id => _id;
		public EnvironmentParams.TDaytime Daytime => _daytime;

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set { _isExpanded = value; }
		}

		public ShadowKey()
		{
			// The Id is taken from the default daytime value, since _daytime has not been set yet.
			_id = _daytime.ToString();
		}

		public ShadowKey(EnvironmentParams.TDaytime daytime)
		{
			ChangeKey(daytime);
		}

		/// <summary>
		/// Keeps Id and Daytime in step; Id is only a display label.
		/// </summary>
		public void ChangeKey(EnvironmentParams.TDaytime value)
		{
			_id = value.ToString();
			_daytime = value;
		}

		public class EqualityComparer : IEqualityComparer<ShadowKey>
		{
			public bool Equals(ShadowKey x, ShadowKey y)
			{
				return x == y || x.Daytime == y.Daytime;
			}

			public int GetHashCode(ShadowKey obj)
			{
				// Same daytime gives the same hash, which agrees with Equals.
				return (int)obj.Daytime;
			}
		}
	}
}
