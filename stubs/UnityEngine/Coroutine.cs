// Stand-in for the Unity engine's Coroutine handle (not served by any registry).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal bool Done;
        internal object Waiting;
        internal float ResumeTime;
        internal int YieldFrame;
    }
}
