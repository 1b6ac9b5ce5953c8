namespace TellaDor.Services
{
    public static class MathUtils
    {
        /// <summary>
        /// Maps value linearly from the range fromMin..fromMax onto toMin..toMax.
        /// </summary>
        public static float Scale(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }
    }
}
