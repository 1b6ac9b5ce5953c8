using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Values for a coroutine of the coroutine service to yield: the time to resume at.
    /// </summary>
    public static class CoroutineUtils
    {
        public static float WaitForSeconds(float seconds)
        {
            return Time.time + seconds;
        }

        public static float WaitForTheNextFrame()
        {
            return Time.time;
        }
    }
}
