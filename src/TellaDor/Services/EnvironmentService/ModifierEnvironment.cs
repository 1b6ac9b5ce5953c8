/*
 * Holds one environment modifier type, fixed by the constructor and kept in a private field marked
 * for Unity serialization, so it can be stored with whatever owns it.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	[Serializable]
	public class ModifierEnvironment : IModifierEnvironment
	{
		[SerializeField] private EnvironmentParams.TModifiers _modifierType;

		public EnvironmentParams.TModifiers ModifierType => _modifierType;

		public ModifierEnvironment(EnvironmentParams.TModifiers modifierType)
		{
			_modifierType = modifierType;
		}
	}
}
