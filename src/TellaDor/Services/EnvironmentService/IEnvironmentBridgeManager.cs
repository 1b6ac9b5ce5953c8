using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// A bridge between the environment service and what shows the environment.
	/// </summary>
	public interface IEnvironmentBridgeManager : IDisposable
	{
		bool IsBridgeReady { get; }

		/// <summary>
		/// The object under which the bridge parents what it shows.
		/// </summary>
		Transform TransformParent { get; set; }

		event Action OnBridgeReady;

		void Apply(EnvironmentParams.TDaytime daytime);

		void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity);
	}
}
