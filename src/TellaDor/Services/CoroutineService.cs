using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// Each frame resumes the coroutines whose time has come, at most once a frame. A coroutine
    /// ends with its owner when the owner is a destroyed engine object; one that throws is logged
    /// and ended.
    /// </summary>
    public class CoroutineService : MonoBehaviour, ICoroutineService
    {
        private class Routine
        {
            public object Owner;
            public IEnumerator<float> Coroutine;
            public float ResumeAt;
            public int Frame;
        }

        private readonly List<Routine> _routines = new List<Routine>();

        public IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine)
        {
            var routine = new Routine { Owner = owner, Coroutine = coroutine };
            _routines.Add(routine);
            Step(routine);
            return coroutine;
        }

        public void StopCoroutine(object owner, IEnumerator<float> coroutine)
        {
            _routines.RemoveAll(r => r.Owner == owner && r.Coroutine == coroutine);
        }

        private void Update()
        {
            foreach (Routine routine in _routines.ToArray())
            {
                if (!_routines.Contains(routine))
                    continue;
                if (routine.Owner is Object owner && owner == null)
                    _routines.Remove(routine);
                else if (routine.Frame < Time.frameCount && Time.time >= routine.ResumeAt - 0.0001f)
                    Step(routine);
            }
        }

        private void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.Coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                _routines.Remove(routine);
                return;
            }
            routine.ResumeAt = routine.Coroutine.Current;
            routine.Frame = Time.frameCount;
        }
    }
}
