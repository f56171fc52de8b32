/*
 * Exposes small facade classes that forward every call unchanged to GlobalFunctions, plus three
 * IStatsProcessor implementations that each reduce a byte-keyed count dictionary to one float. A
 * processor is handed to MatrixMath.CalculateLocalStats, which passes it on with the data and
 * radius to GlobalFunctions. None of these classes keeps state of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxviDor;
using IxviDor.Atomics;

namespace IxviDor.Performance
{
	public class MeanCalculator: IStatsProcessor
	{
		public virtual float ProcessSingleValue(Dictionary<byte, int> dict)
		{
			return GlobalFunctions.GetMean(dict);
		}
		
		/// <summary>
		/// The calculator has no fields, so a fresh instance is an equivalent copy.
		/// </summary>
		public virtual IStatsProcessor Clone()
		{
			return new MeanCalculator();
		}
	}
	
	public class VarianceCalculator: IStatsProcessor
	{
		public virtual float ProcessSingleValue(Dictionary<byte, int> dict)
		{
			// The mean is computed first because GetVariance takes it as an input; both calls read
			// the same dictionary.
			float mean = GlobalFunctions.GetMean(dict);
			return GlobalFunctions.GetVariance(dict, mean);
		}
		
		public virtual IStatsProcessor Clone()
		{
			return new VarianceCalculator();
		}
	}
	
	public class EntropyCalculator: IStatsProcessor
	{
		public virtual float ProcessSingleValue(Dictionary<byte, int> dict)
		{
			// Only the counts are passed, so the byte keys play no part in the result.
			return GlobalFunctions.GetEntropy(dict.Values);
		}
		
		public virtual IStatsProcessor Clone()
		{
			return new EntropyCalculator();
		}
	}
	
	public class ImageMaths
	{
		public static float[,] Convolve(float[,] table, float[,] kernel)
		{
			return GlobalFunctions.Convolve(table, kernel);
		}
	}
	
	public class MatrixMath
	{			
		/// <summary>
		/// The coordinate is typed as ValueType, so any struct can be passed through, boxed.
		/// </summary>
		public static Dictionary<byte, int> GetNeighborhoodStats(Array src, ValueType coord, int radius)
		{
			return GlobalFunctions.GetNeighborhoodStats(src, coord, radius);
		}
		
		public static float[,] CalculateLocalStats(byte[,] data, float[,] points, int radius, IStatsProcessor procObj)
		{
			return GlobalFunctions.CalculateLocalStats(data, points, radius, procObj);
		}
		
		/// <summary>
		/// This overload takes no points array and leaves the choice of positions to
		/// GlobalFunctions.
		/// </summary>
		public static float[,] CalculateLocalStats(byte[,] data, int radius, IStatsProcessor procObj)
		{
			return GlobalFunctions.CalculateLocalStats(data, radius, procObj);
		}
		
		public static void NormalizeSelf(Array m)
		{
			GlobalFunctions.NormalizeSelf(m);
		}
		
		public static Point GetMinIndex(float[,] data)
		{
			return GlobalFunctions.GetMinIndex(data);
		}
	}

	public class StructMath
	{
		public static Array CalculateDistances(List<List<Node2D>> nodes, float[] vector)
		{
			return GlobalFunctions.CalculateDistances(nodes, vector);
		}
		
		public static float CalculateError(List<List<Node2D>> nodes, List<float[]> trainingData)
		{
			return GlobalFunctions.CalculateError(nodes, trainingData);
		}
		
		public static List<int>[,] GetBatches(List<List<Node2D>> nodes, List<float[]> trainingData)
		{
			return GlobalFunctions.GetBatches(nodes, trainingData);
		}
	}

	/// <summary>
	/// In each implementation shown, Clone returns a new instance of the same calculator type.
	/// </summary>
	public interface IStatsProcessor
	{
		float ProcessSingleValue(Dictionary<byte, int> dict);
		IStatsProcessor Clone();
	}
}
