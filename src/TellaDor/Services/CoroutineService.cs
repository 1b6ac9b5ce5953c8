/*
 * Runs coroutines that yield the Time.time at which to resume. StartCoroutine steps a new one at
 * once, Update steps each one that is due, and a routine leaves the list when its enumerator ends
 * or its owner stops it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Each frame resumes the coroutines whose time has come, at most once a frame.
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
                // A step earlier in this loop may have stopped this routine.
                if (!_routines.Contains(routine))
                    continue;
                // The frame check keeps a routine stepped this frame from stepping again, so
                // WaitForTheNextFrame resumes on the next frame. The tolerance lets a time equal
                // to ResumeAt count as due.
                if (routine.Frame < Time.frameCount && Time.time >= routine.ResumeAt - 0.0001f)
                    Step(routine);
            }
        }

        private void Step(Routine routine)
        {
            if (!routine.Coroutine.MoveNext())
            {
                _routines.Remove(routine);
                return;
            }
            routine.ResumeAt = routine.Coroutine.Current;
            routine.Frame = Time.frameCount;
        }
    }
}
