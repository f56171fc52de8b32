using System;
using System.Collections.Generic;
using System.Linq;

namespace IxviDor.Atomics
{
    /// <summary>
    /// Operations on dictionaries from a key (e.g. a class id) to a count or a value.
    /// </summary>
    public static class StructMath
    {
        public static void Accumulate(ref Dictionary<int, int> sum, Dictionary<int, int> d)
        {
            foreach (var kvp in d)
            {
                sum.TryGetValue(kvp.Key, out int value);
                sum[kvp.Key] = value + kvp.Value;
            }
        }

        public static void Accumulate(ref Dictionary<int, float> sum, Dictionary<int, float> d)
        {
            foreach (var kvp in d)
            {
                sum.TryGetValue(kvp.Key, out float value);
                sum[kvp.Key] = value + kvp.Value;
            }
        }

        /// <summary>
        /// A copy with each count multiplied by s and rounded; null stays null.
        /// </summary>
        public static Dictionary<int, int> MulValues(this Dictionary<int, int> d, float s)
        {
            return d?.ToDictionary(kvp => kvp.Key, kvp => (int)Math.Round(kvp.Value * s, MidpointRounding.AwayFromZero));
        }

        public static Dictionary<int, float> MulValues(this Dictionary<int, float> d, float s)
        {
            return d?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value * s);
        }

        public static Dictionary<int, float> Inverse(this Dictionary<int, int> d)
        {
            return d.ToDictionary(kvp => kvp.Key, kvp => 1.0f / kvp.Value);
        }

        /// <summary>
        /// Each count divided by the sum of all counts.
        /// </summary>
        public static Dictionary<int, float> ConvertToProbabilities(this Dictionary<int, int> d)
        {
            float sum = d.Values.Sum();
            return d.ToDictionary(kvp => kvp.Key, kvp => kvp.Value / sum);
        }
    }
}
