/*
 * Static helpers that remap a value linearly between ranges, round a scaled float to an int, and
 * turn a rotation's roll into a signed angle.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public static class MathUtils
    {
        public static float Scale(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            // Does not clamp: remapping 0..10 onto 0..100 turns 5 into 50 and 15 into 150. Equal
            // fromMin and fromMax make the divisor zero.
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }
    }

    public static class Utils
    {
        public static int Float2ODBII(float value, int factor)
        {
            // RoundToInt sends halves to the even integer, so 2.5 with factor 1 gives 2.
            return Mathf.RoundToInt(value * factor);
        }
    }

    public static class QuaternionUtils
    {
        public static float GetRoll(Quaternion rotation)
        {
            var roll = rotation.eulerAngles.z;
            // eulerAngles.z lies in 0..360, so angles above 180 fold to negative: 350 becomes -10.
            return roll > 180 ? roll - 360 : roll;
        }
    }
}
