using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TellaDor.Tests
{
    /// <summary>
    /// Each test starts from an empty scene, keeps what the engine logs, and fails if a message
    /// method threw.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<(LogType type, string message)> Logs = new List<(LogType, string)>();

        protected SceneTest()
        {
            EngineLoop.ClearScene();
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            Logs.Add((type, condition));
        }

        protected int Count(LogType type)
        {
            return Logs.FindAll(l => l.type == type).Count;
        }

        public virtual void Dispose()
        {
            EngineLoop.ClearScene();
            Application.logMessageReceived -= OnLog;
            Assert.DoesNotContain(Logs, l => l.type == LogType.Exception);
        }
    }
}
