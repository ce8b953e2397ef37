using UnityEngine;
using System;
using System.Collections.Generic;

namespace Dalmevan
{
    /// <summary>
    /// Just me extending stuffs.
    /// </summary>
    public static class mExtensionMethods
    {
        /// <summary>
        /// Validates that the integer value is inside min and max values.
        /// </summary>
        /// <returns><c>true</c>, if value is inside min and max, <c>false</c> otherwise.</returns>
        /// <param name="intValue">Int value.</param>
        /// <param name="min">Minimum inclusive value to compare.</param>
        /// <param name="max">Maximum inclusive value to compare.</param>
        /// <param name="minInculsive"> Determines if the comparison for minimum is : %strict< or %tigh<=.</param>
        /// <param name="maxInclusive"> Determines if the comparison for maximum is : %strict< or %tigh<=.</param>
        public static bool InRange(this int intValue, int min, int max, bool minInculsive = true, bool maxInclusive = true)
        {
            // If min is greater than max, no value passes. 5.InRange(0, 5) is true, but it is
            // false when maxInclusive is false.
            bool minIn = minInculsive ? min <= intValue : min < intValue;
            bool maxIn = maxInclusive ? intValue <= max : intValue < max;
            return minIn && maxIn;
        }

        public static float Convert01(this float floatValue, float originalStart, float originalEnd)
        {
            // Maps originalStart to 0 and originalEnd to 1 without clamping. With 10..20, 15 gives
            // 0.5 and 25 gives 1.5. Equal bounds divide by zero in float, which gives infinity or
            // NaN, not an exception.
            float gap = 1 / (originalEnd - originalStart);
            return (floatValue - originalStart) * gap;
        }

        public static Vector2[] ToVector2Array(this Vector2Int[] reference)
        {
            int count = reference.Length;
            var tmpArray = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                tmpArray[i] = reference[i];
            }
            return tmpArray;
        }

        public static Vector2[] ToVector2Array(this List<Vector2Int> reference)
        {
            int count = reference.Count;
            var tmpArray = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                tmpArray[i] = reference[i];
            }
            return tmpArray;
        }

        public static Vector2 ToVector2(this Vector2Int reference)
        {
            return reference;
        }

        public static Vector2[] ToVector2(this Vector3[] reference)
        {
            int count = reference.Length;
            var tmpArray = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                // The conversion drops z.
                tmpArray[i] = reference[i];
            }
            return tmpArray;
        }

        public static bool Equals(this Vector2Int reference, Vector2Int other )
        {
            return (reference.x == other.x) && (reference.y == other.y);
        }

        /// <summary>
        /// Invoke the event uglyless.
        /// </summary>
        /// <param name="action">Action.</param>
        public static void Raise(this Action action)
        {
            // The delegate was copied into the parameter, so a handler removed after the null
            // check is still called this time. With no subscribers, nothing happens.
            if (action != null)
                action();
        }

        /// <summary>
        /// Invoke the event with one parameter
        /// </summary>
        /// <param name="action"></param>
        /// <param name="parameter"></param>
        public static void Raise<T>(this Action<T> action, T parameter)
        {
            if (action != null)
                action(parameter);
        }

        /// <summary>
        /// Invoke the event with two parameters
        /// </summary>
        /// <param name="action"></param>
        /// <param name="parameter1"></param>
        /// <param name="parameter2"></param>
        public static void Raise<T1, T2>(this Action<T1, T2> action, T1 parameter1, T2 parameter2)
        {
            if (action != null)
                action(parameter1, parameter2);
        }

        public static TResult Raise<TResult>(this Func<TResult> action)
        {
            if(action != null)
            {
                return action();
            }
            // With no subscribers this returns default(TResult), such as 0, false or null. A
            // multicast Func returns only the last handler's result.
            return default(TResult);
        }

        public static TResult Raise<T1, TResult>(this Func<T1, TResult> action, T1 parameter1)
        {
            if (action != null)
            {
                return action(parameter1);
            }
            return default(TResult);
        }

        public static TResult Raise<T1, T2, TResult>(this Func<T1, T2, TResult> action, T1 parameter1, T2 parameter2)
        {
            if (action != null)
            {
                return action(parameter1, parameter2);
            }
            return default(TResult);
        }
    }
}
