/*
 * Limits value to min..max: clamp(5, 0, 3) gives 3.
 */
namespace KR
{
    public static class Float
    {
        public static float clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
