// Stand-in for the Unity engine's WaitForSeconds (not served by any registry): resumes once
// Time.time has advanced by the given seconds.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }
}
