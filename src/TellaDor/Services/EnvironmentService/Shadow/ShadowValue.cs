/*
 * Serializable shadow preset whose values ShadowManager copies into QualitySettings: distance,
 * cascade count and the 2- and 4-cascade splits. The constructor sets the 4-cascade split to zero.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
	[Serializable]
	public partial class ShadowValue
	{
		[SerializeField] private float _shadowDistance;
		[SerializeField] private ShadowCascades _shadowCascades;
		[SerializeField] public float _shadowCascade2Split;

		public ShadowValue()
		{
			// Vector3.zero is an explicit starting value for the 4-cascade split before any
			// serialized data is loaded.
			_shadowCascade4Split = Vector3.zero;
		}

		public float ShadowDistance { get { return _shadowDistance; } set { _shadowDistance = value; } }
		public ShadowCascades ShadowCascades { get { return _shadowCascades; } set { _shadowCascades = value; } }
		public float ShadowCascade2Split { get { return _shadowCascade2Split; } set { _shadowCascade2Split = value; } }

		public Vector3 ShadowCascade4Split { get { return _shadowCascade4Split; } set { _shadowCascade4Split = value; } }
	}
}
