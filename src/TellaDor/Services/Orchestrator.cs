/*
 * Keeps initializers and finalizers in two lists and calls them from its own Start and OnDestroy,
 * each in subscription order. An initializer subscribed after Start has run is never called, and a
 * subscriber added twice is called twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The scene starts with the first frame and ends when the scene is unloaded.
    /// </summary>
    public class Orchestrator : MonoBehaviour, IOrchestrator
    {
        private readonly List<IInitializeInScene> _initializeInScene = new List<IInitializeInScene>();
        private readonly List<IFinalizeInScene> _finalizeInScene = new List<IFinalizeInScene>();

        public void SubscribeInitializeInScene(IInitializeInScene subscriber)
        {
            _initializeInScene.Add(subscriber);
        }

        public void SubscribeFinalizeInScene(IFinalizeInScene subscriber)
        {
            _finalizeInScene.Add(subscriber);
        }

        private void Start()
        {
            // Iterates a copy so that a subscriber which subscribes another one during its call
            // does not make the loop throw; the newcomer is not called in this pass.
            foreach (IInitializeInScene subscriber in _initializeInScene.ToArray())
                subscriber.InitializeInScene();
        }

        private void OnDestroy()
        {
            // The same copy guards the finalizer loop against subscriptions made while finalizing.
            foreach (IFinalizeInScene subscriber in _finalizeInScene.ToArray())
                subscriber.FinalizeInScene();
        }
    }
}
