namespace CyvaNor.Helper
{
    /// <summary>
    /// Random and rate helpers.
    /// </summary>
    public static class MathUtil
    {
        // min to max, both included.
        public static int RandomInt(int min, int max)
        {
            return UnityEngine.Random.Range(min, max + 1);
        }

        // min to max, both included; with randomSign the result is negated half of the time.
        public static int RandomInt(int min, int max, bool randomSign)
        {
            int value = RandomInt(min, max);
            if (randomSign && UnityEngine.Random.Range(0, 2) == 0)
            {
                value = -value;
            }
            return value;
        }

        // percent of value, e.g. Rate2Percent(200, 36) = 72.
        public static float Rate2Percent(float value, float percent)
        {
            return value * percent / 100.0f;
        }
    }
}
