/*
 * Enables or disables this component when the environment service enables or disables the modifier
 * chosen in the inspector. It subscribes once the service reports ready, and removes every handler
 * when the object is destroyed.
 */
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    public class ObjectsByEnv : MonoBehaviour
    {
        [Inject] private IEnvironmentService _envService;

        [SerializeField] private EnvironmentParams.TModifiers _modifier;

        void Start()
        {
            // Once ready, the service will not raise OnServiceReady again, so the code subscribes
            // directly here; otherwise it waits for the event.
            if (_envService.IsServiceReady)
                SubscribeToChanges();
            else
                _envService.OnServiceReady += OnServiceReady;
        }

        private void OnServiceReady(IService service)
        {
            SubscribeToChanges();
        }

        private void SubscribeToChanges()
        {
            _envService.OnModifierEnabled += OnModifierEnabled;
            _envService.OnModifierDisabled += OnModifierDisabled;
        }

        private void OnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            if (environmentModifier.ModifierType.Equals(_modifier))
            {
                // Only this component's enabled flag changes; the GameObject stays active.
                enabled = true;
            }
        }

        private void OnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            if (environmentModifier.ModifierType.Equals(_modifier))
            {
                enabled = false;
            }
        }

		private void OnDestroy()
        {
            // Removing a handler that was never added does nothing, so all three are removed
            // whichever path Start took.
            _envService.OnServiceReady -= OnServiceReady;
            _envService.OnModifierEnabled -= OnModifierEnabled;
            _envService.OnModifierDisabled -= OnModifierDisabled;
        }

    }
}
