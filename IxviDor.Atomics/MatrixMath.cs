using System;
using System.Collections.Generic;

namespace IxviDor.Atomics
{
    /// <summary>
    /// Operations on matrices, i.e. two-dimensional arrays indexed [row, column].
    /// </summary>
    public static class MatrixMath
    {
        public static float[] GetRow(this float[,] m, int row)
        {
            float[] result = new float[m.GetLength(1)];
            for (int jj = 0; jj < result.Length; ++jj)
            {
                result[jj] = m[row, jj];
            }
            return result;
        }

        public static List<float[]> ConvertToRowsList(float[,] m)
        {
            List<float[]> rows = new List<float[]>();
            for (int ii = 0; ii < m.GetLength(0); ++ii)
            {
                rows.Add(m.GetRow(ii));
            }
            return rows;
        }

        public static List<float[]> ConvertToColumnsList(this float[,] m)
        {
            List<float[]> columns = new List<float[]>();
            for (int jj = 0; jj < m.GetLength(1); ++jj)
            {
                float[] column = new float[m.GetLength(0)];
                for (int ii = 0; ii < column.Length; ++ii)
                {
                    column[ii] = m[ii, jj];
                }
                columns.Add(column);
            }
            return columns;
        }

        public static float[,] CreateFromRowsList(List<float[]> rows)
        {
            float[,] m = new float[rows.Count, rows[0].Length];
            for (int ii = 0; ii < rows.Count; ++ii)
            {
                for (int jj = 0; jj < rows[ii].Length; ++jj)
                {
                    m[ii, jj] = rows[ii][jj];
                }
            }
            return m;
        }

        /// <summary>
        /// Pearson correlation coefficient of each pair of the given columns.
        /// </summary>
        public static float[,] ComputeCorrelationMatrix(List<float[]> columns)
        {
            int count = columns.Count;
            float[,] result = new float[count, count];
            List<Stats> stats = columns.ConvertAll(c => new Stats(c));
            for (int ii = 0; ii < count; ++ii)
            {
                for (int jj = 0; jj < count; ++jj)
                {
                    double cov = 0.0;
                    for (int kk = 0; kk < columns[ii].Length; ++kk)
                    {
                        cov += (columns[ii][kk] - stats[ii].Mean) * (columns[jj][kk] - stats[jj].Mean);
                    }
                    cov /= columns[ii].Length;
                    result[ii, jj] = (float)(cov / (stats[ii].StandardDeviation * stats[jj].StandardDeviation));
                }
            }
            return result;
        }

        public static float[,] Abs(this float[,] m)
        {
            float[,] result = (float[,])m.Clone();
            for (int ii = 0; ii < m.GetLength(0); ++ii)
            {
                for (int jj = 0; jj < m.GetLength(1); ++jj)
                {
                    result[ii, jj] = Math.Abs(m[ii, jj]);
                }
            }
            return result;
        }

        public static float Mean(this float[,] m)
        {
            float sum = 0.0f;
            foreach (float x in m)
            {
                sum += x;
            }
            return sum / m.Length;
        }
    }
}
