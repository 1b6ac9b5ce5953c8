// Stand-in for the Unity engine's Time (not served by any registry): every frame lasts one fixed
// step of 0.02 seconds.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime => deltaTime;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            deltaTime = step;
            fixedDeltaTime = step;
            time += step;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
        }
    }
}
