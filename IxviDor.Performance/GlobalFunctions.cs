using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxviDor.Performance;

namespace IxviDor
{
	/// <summary>
	/// A node of a self-organising map with its weight vector.
	/// </summary>
	public class Node2D
	{
		public float[] Weights;
	}

	/// <summary>
	/// The work behind IxviDor.Performance: local image statistics, convolution and
	/// self-organising-map helpers. In a Point, X is the column and Y the row.
	/// </summary>
	public static class GlobalFunctions
	{
		/// <summary>
		/// Mean grey level of a histogram (grey level to count).
		/// </summary>
		public static float GetMean(Dictionary<byte, int> hist)
		{
			return (float)hist.Sum(kvp => (double)kvp.Key * kvp.Value) / hist.Values.Sum();
		}
		
		public static float GetVariance(Dictionary<byte, int> hist, float mean)
		{
			return (float)hist.Sum(kvp => (kvp.Key - mean) * (kvp.Key - mean) * (double)kvp.Value) / hist.Values.Sum();
		}
		
		/// <summary>
		/// Shannon entropy, in bits, of the distribution that the counts make.
		/// </summary>
		public static float GetEntropy(IEnumerable<int> counts)
		{
			double total = counts.Sum();
			return (float)-counts.Where(c => c > 0).Sum(c => c / total * Math.Log(c / total, 2));
		}
		
		/// <summary>
		/// Grey-level histogram of the (2 radius + 1)^2 window of a byte[,] around a Point,
		/// clipped at the borders.
		/// </summary>
		public static Dictionary<byte, int> GetNeighborhoodStats(Array src, ValueType coord, int radius)
		{
			byte[,] data = (byte[,])src;
			Point p = (Point)coord;
			Dictionary<byte, int> hist = new Dictionary<byte, int>();
			for (int row = Math.Max(0, p.Y - radius); row <= Math.Min(data.GetLength(0) - 1, p.Y + radius); ++row)
			{
				for (int col = Math.Max(0, p.X - radius); col <= Math.Min(data.GetLength(1) - 1, p.X + radius); ++col)
				{
					hist.TryGetValue(data[row, col], out int count);
					hist[data[row, col]] = count + 1;
				}
			}
			return hist;
		}
		
		/// <summary>
		/// The processor's value of each element's window.
		/// </summary>
		public static float[,] CalculateLocalStats(byte[,] data, int radius, IStatsProcessor procObj)
		{
			float[,] result = new float[data.GetLength(0), data.GetLength(1)];
			for (int row = 0; row < data.GetLength(0); ++row)
			{
				for (int col = 0; col < data.GetLength(1); ++col)
				{
					result[row, col] = procObj.ProcessSingleValue(GetNeighborhoodStats(data, new Point(col, row), radius));
				}
			}
			return result;
		}
		
		/// <summary>
		/// The processor's value of the window of each point (a row: x, y), a value a row.
		/// </summary>
		public static float[,] CalculateLocalStats(byte[,] data, float[,] points, int radius, IStatsProcessor procObj)
		{
			float[,] result = new float[points.GetLength(0), 1];
			for (int ii = 0; ii < points.GetLength(0); ++ii)
			{
				Point p = new Point((int)points[ii, 0], (int)points[ii, 1]);
				result[ii, 0] = procObj.ProcessSingleValue(GetNeighborhoodStats(data, p, radius));
			}
			return result;
		}
		
		/// <summary>
		/// Convolution of table with the kernel centred on each element; outside table counts as zero.
		/// </summary>
		public static float[,] Convolve(float[,] table, float[,] kernel)
		{
			int rows = table.GetLength(0), cols = table.GetLength(1);
			int kRows = kernel.GetLength(0), kCols = kernel.GetLength(1);
			float[,] result = new float[rows, cols];
			for (int row = 0; row < rows; ++row)
			{
				for (int col = 0; col < cols; ++col)
				{
					for (int ki = 0; ki < kRows; ++ki)
					{
						for (int kj = 0; kj < kCols; ++kj)
						{
							int r = row - ki + kRows / 2, c = col - kj + kCols / 2;
							if (r >= 0 && r < rows && c >= 0 && c < cols)
							{
								result[row, col] += table[r, c] * kernel[ki, kj];
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Scales a float array of any rank in place to [0, 1].
		/// </summary>
		public static void NormalizeSelf(Array m)
		{
			float[] values = new float[m.Length];
			Buffer.BlockCopy(m, 0, values, 0, values.Length * sizeof(float));
			float min = values.Min(), range = values.Max() - min;
			for (int ii = 0; ii < values.Length; ++ii)
			{
				values[ii] = range > 0 ? (values[ii] - min) / range : 0.0f;
			}
			Buffer.BlockCopy(values, 0, m, 0, values.Length * sizeof(float));
		}
		
		public static Point GetMinIndex(float[,] data)
		{
			Point best = new Point(0, 0);
			for (int row = 0; row < data.GetLength(0); ++row)
			{
				for (int col = 0; col < data.GetLength(1); ++col)
				{
					if (data[row, col] < data[best.Y, best.X])
					{
						best = new Point(col, row);
					}
				}
			}
			return best;
		}
		
		/// <summary>
		/// Euclidean distance from vector to the weights of each node, nodes[row][column].
		/// </summary>
		public static float[,] CalculateDistances(List<List<Node2D>> nodes, float[] vector)
		{
			float[,] result = new float[nodes.Count, nodes[0].Count];
			for (int row = 0; row < nodes.Count; ++row)
			{
				for (int col = 0; col < nodes[row].Count; ++col)
				{
					float[] w = nodes[row][col].Weights;
					result[row, col] = (float)Math.Sqrt(w.Select((x, ii) => (x - vector[ii]) * (x - vector[ii])).Sum());
				}
			}
			return result;
		}
		
		/// <summary>
		/// Mean distance of each vector to its nearest node.
		/// </summary>
		public static float CalculateError(List<List<Node2D>> nodes, List<float[]> trainingData)
		{
			return trainingData.Average(v => CalculateDistances(nodes, v).Cast<float>().Min());
		}
		
		/// <summary>
		/// For each node, the indices of the vectors whose nearest node it is.
		/// </summary>
		public static List<int>[,] GetBatches(List<List<Node2D>> nodes, List<float[]> trainingData)
		{
			List<int>[,] batches = new List<int>[nodes.Count, nodes[0].Count];
			for (int row = 0; row < nodes.Count; ++row)
			{
				for (int col = 0; col < nodes[row].Count; ++col)
				{
					batches[row, col] = new List<int>();
				}
			}
			for (int ii = 0; ii < trainingData.Count; ++ii)
			{
				Point best = GetMinIndex(CalculateDistances(nodes, trainingData[ii]));
				batches[best.Y, best.X].Add(ii);
			}
			return batches;
		}
	}
}
