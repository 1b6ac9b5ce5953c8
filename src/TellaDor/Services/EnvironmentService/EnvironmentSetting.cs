using System;
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Scenery asset with the modifiers the scenery defines.
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "EnvironmentSetting.asset", menuName = "Environment Setting", order = 2000)]
	public class EnvironmentSetting : ScenerySetting
	{
		[SerializeField] private List<ModifierEnvironment> _modifiers = new List<ModifierEnvironment>();

		public List<ModifierEnvironment> Modifiers { get { return _modifiers; } }

		/// <summary>
		/// The first modifier of that type; false when the scenery does not define it.
		/// </summary>
		public bool GetModifier(EnvironmentParams.TModifiers type, out IModifierEnvironment modifier)
		{
			modifier = _modifiers.Find(m => m.ModifierType == type);
			return modifier != null;
		}
	}
}
