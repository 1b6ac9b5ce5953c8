using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Runs coroutines for any owner, MonoBehaviour or not. A coroutine yields the time
    /// (Time.time) at which it resumes; see CoroutineUtils.
    /// </summary>
    public interface ICoroutineService
    {
        /// <summary>
        /// Runs the coroutine up to its first yield and returns it as the handle to stop it with.
        /// </summary>
        IEnumerator<float> StartCoroutine(object owner, IEnumerator<float> coroutine);

        void StopCoroutine(object owner, IEnumerator<float> coroutine);
    }
}
