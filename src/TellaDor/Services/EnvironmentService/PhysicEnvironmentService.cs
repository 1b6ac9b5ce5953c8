using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// Makes the ground material manager when it wakes, and is ready then.
	/// </summary>
	public class PhysicEnvironmentService : MonoBehaviour, IPhysicEnvironmentService
	{
		[Inject] private GroundFactory _groundFactory;

		private VehicleDynamics.ExtendedGroundMaterialManager _groundMaterialManager;

		public bool IsServiceReady { get; private set; }

		public event Action<IService> OnServiceReady;

		private void Awake()
		{
			_groundMaterialManager = _groundFactory.Create();
			IsServiceReady = true;
			OnServiceReady?.Invoke(this);
		}

		public class GroundFactory : PlaceholderFactory<VehicleDynamics.ExtendedGroundMaterialManager>
		{
		}
	}
}
