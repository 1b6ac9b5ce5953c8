// Stand-in for the Unity engine's Random (not served by any registry).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random(0);

        public static float value => (float)_random.NextDouble();

        /// <summary>
        /// A rotation drawn uniformly over all rotations.
        /// </summary>
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
