using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The scene starts with the first frame and ends when the scene is unloaded. A subscriber to
    /// the start that comes once the scene has started is initialized at once.
    /// </summary>
    public class Orchestrator : MonoBehaviour, IOrchestrator
    {
        private readonly List<IInitializeInScene> _initializeInScene = new List<IInitializeInScene>();
        private readonly List<IFinalizeInScene> _finalizeInScene = new List<IFinalizeInScene>();
        private bool _started;

        public void SubscribeInitializeInScene(IInitializeInScene subscriber)
        {
            _initializeInScene.Add(subscriber);
            if (_started)
                subscriber.InitializeInScene();
        }

        public void SubscribeFinalizeInScene(IFinalizeInScene subscriber)
        {
            _finalizeInScene.Add(subscriber);
        }

        private void Start()
        {
            _started = true;
            foreach (IInitializeInScene subscriber in _initializeInScene.ToArray())
                subscriber.InitializeInScene();
        }

        private void OnDestroy()
        {
            foreach (IFinalizeInScene subscriber in _finalizeInScene.ToArray())
                subscriber.FinalizeInScene();
        }
    }
}
