using System;
using System.Collections.Generic;

namespace IxviDor.Atomics
{
    /// <summary>
    /// Operations on vectors, i.e. one-dimensional arrays.
    /// </summary>
    public static class VectorMath
    {
        public static int Max(int[] v)
        {
            int max = v[0];
            foreach (int x in v)
            {
                max = Math.Max(max, x);
            }
            return max;
        }

        public static float Max(float[] v)
        {
            float max = v[0];
            foreach (float x in v)
            {
                max = Math.Max(max, x);
            }
            return max;
        }

        /// <summary>
        /// Counts the elements equal to value.
        /// </summary>
        public static int Calculate(int[] v, int value)
        {
            return Array.FindAll(v, x => x == value).Length;
        }

        public static int Calculate(float[] v, float value)
        {
            return Array.FindAll(v, x => x == value).Length;
        }

        /// <summary>
        /// Index of the first element equal to value, -1 when there is none.
        /// </summary>
        public static int FirstIndexOf(int[] v, int value)
        {
            return Array.IndexOf(v, value);
        }

        public static int FirstIndexOf(this float[] v, float value)
        {
            return Array.IndexOf(v, value);
        }

        public static int IndexOfMax(this float[] v)
        {
            return Array.IndexOf(v, Max(v));
        }

        /// <summary>
        /// The matrix w * w^T.
        /// </summary>
        public static float[,] DyadicProduct(float[] w)
        {
            float[,] result = new float[w.Length, w.Length];
            for (int ii = 0; ii < w.Length; ++ii)
            {
                for (int jj = 0; jj < w.Length; ++jj)
                {
                    result[ii, jj] = w[ii] * w[jj];
                }
            }
            return result;
        }

        /// <summary>
        /// The largest absolute difference of two vectors' elements (L-infinity distance).
        /// </summary>
        public static float MaxAbsDistance(float[] a, float[] b)
        {
            float max = 0.0f;
            for (int ii = 0; ii < a.Length; ++ii)
            {
                max = Math.Max(max, Math.Abs(a[ii] - b[ii]));
            }
            return max;
        }

        /// <summary>
        /// True when no element of a differs from the one of b by more than eps.
        /// </summary>
        public static bool Equal(float[] a, float[] b, float eps)
        {
            return MaxAbsDistance(a, b) <= eps;
        }

        /// <summary>
        /// Histogram (class id to votes) of the first k class ids.
        /// </summary>
        public static Dictionary<int, int> GetPartialHistogram(int[] ids, int classCount, int k)
        {
            Dictionary<int, int> votes = new Dictionary<int, int>();
            for (int ii = 0; ii < Math.Min(k, ids.Length); ++ii)
            {
                votes.TryGetValue(ids[ii], out int count);
                votes[ids[ii]] = count + 1;
            }
            return votes;
        }

        public static void Accumulate(ref float[] sum, float[] v)
        {
            for (int ii = 0; ii < sum.Length; ++ii)
            {
                sum[ii] += v[ii];
            }
        }

        /// <summary>
        /// Multiplies v by s in place; a null vector stays null.
        /// </summary>
        public static void Mul(ref float[] v, float s)
        {
            for (int ii = 0; v != null && ii < v.Length; ++ii)
            {
                v[ii] *= s;
            }
        }

        /// <summary>
        /// Parses the pieces of a split line, skipping the empty ones.
        /// </summary>
        public static float[] CreateFromStringsArray(string[] pieces)
        {
            List<float> values = new List<float>();
            foreach (string s in pieces)
            {
                if (s.Trim().Length > 0)
                {
                    values.Add(float.Parse(s));
                }
            }
            return values.ToArray();
        }

        public static double[] ConvertToDoubles(this float[] v)
        {
            return Array.ConvertAll(v, x => (double)x);
        }

        public static float[] CreateFromDoubles(this double[] v)
        {
            return Array.ConvertAll(v, x => (float)x);
        }

        public static Stats CalculateStats(this float[] v)
        {
            return new Stats(v);
        }
    }
}
