/*
 * xUnit tests pinning IxviDor.Performance results on inputs small enough to check by hand. A 3x3
 * byte image serves for window statistics clipped at the borders. A 2x3 table serves for
 * convolution, in-place normalisation and the argmin. A 2x2 map with nodes at the corners of the
 * unit square serves for distances, the map error and per-node batches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxviDor;
using IxviDor.Performance;
using Xunit;

namespace Tests
{
    public class PerformanceTests
    {
        /// <summary>
        /// Rows read 0 0 4, 0 2 4, 2 2 4.
        /// </summary>
        static readonly byte[,] Image = { { 0, 0, 4 }, { 0, 2, 4 }, { 2, 2, 4 } };

        [Fact]
        public void LocalStatsOfEachWindowClippedAtTheBorders()
        {
            float[,] mean = MatrixMath.CalculateLocalStats(Image, 1, new MeanCalculator());
            float[,] variance = MatrixMath.CalculateLocalStats(Image, 1, new VarianceCalculator());
            float[,] entropy = MatrixMath.CalculateLocalStats(Image, 1, new EntropyCalculator());
            float[,] atPoints = MatrixMath.CalculateLocalStats(Image, new float[,] { { 2, 0 }, { 0, 2 } }, 0, new MeanCalculator());

            // The radius-1 window at (0, 0) is clipped to 2x2 and holds 0, 0, 0, 2. Its mean is
            // 0.5, and its variance is (3 * 0.25 + 2.25) / 4 = 0.75, taken over the four pixels.
            Assert.Equal(0.5f, mean[0, 0]);
            // The full 3x3 window around the centre sums to 18, and 18 / 9 = 2.
            Assert.Equal(2f, mean[1, 1]);
            Assert.Equal(0.75f, variance[0, 0]);
            // The clipped window at row 2, column 0 holds 0, 2, 2, 2, so the probabilities are
            // 0.25 and 0.75 and the entropy is taken in base 2.
            Assert.Equal(-(0.25 * Math.Log(0.25, 2) + 0.75 * Math.Log(0.75, 2)), entropy[2, 0], 5);
            // Each row of the point matrix is column then row: (2, 0) reads Image[0, 2] = 4 and
            // (0, 2) reads Image[2, 0] = 2. Radius 0 takes that single pixel.
            Assert.Equal(new float[,] { { 4 }, { 2 } }, atPoints);
            // Point(0, 2) is column 0, row 2, and its clipped neighbourhood holds 0 once and 2
            // three times.
            Assert.Equal(new Dictionary<byte, int> { { 2, 3 }, { 0, 1 } }, MatrixMath.GetNeighborhoodStats(Image, new Point(0, 2), 1));
        }

        [Fact]
        public void ConvolveNormalizeAndFindTheMinimum()
        {
            float[,] table = { { 1, 2, 3 }, { 4, 5, 6 } };

            // Kernel entry 0 pulls in the right-hand neighbour, and the last column, having none,
            // becomes 0.
            Assert.Equal(new float[,] { { 2, 3, 0 }, { 5, 6, 0 } }, ImageMaths.Convolve(table, new float[,] { { 1, 0, 0 } }));
            Assert.Equal(table, ImageMaths.Convolve(table, new float[,] { { 0, 0, 0 }, { 0, 1, 0 }, { 0, 0, 0 } }));
            MatrixMath.NormalizeSelf(table);
            // Each value maps to (v - 1) / (6 - 1), so 1..6 become 0..1.
            Assert.Equal(new float[,] { { 0, 0.2f, 0.4f }, { 0.6f, 0.8f, 1 } }, table);
            // The minimum 1 is at row 0, column 2, returned as Point(X = 2, Y = 0).
            Assert.Equal(new Point(2, 0), MatrixMath.GetMinIndex(new float[,] { { 3, 2, 1 }, { 4, 5, 6 } }));
        }

        [Fact]
        public void MapCallsFindTheNearestNode()
        {
            List<List<Node2D>> map = new List<List<Node2D>>
            {
                new List<Node2D> { new Node2D { Weights = new float[] { 0, 0 } }, new Node2D { Weights = new float[] { 0, 1 } } },
                new List<Node2D> { new Node2D { Weights = new float[] { 1, 0 } }, new Node2D { Weights = new float[] { 1, 1 } } }
            };
            List<float[]> data = new List<float[]> { new float[] { 1, 0.1f }, new float[] { 0, 0.9f }, new float[] { 0.9f, 0 } };

            // From (1, 0.1) to node (1, 1) the distance is 0.9.
            float[,] distances = (float[,])StructMath.CalculateDistances(map, data[0]);
            Assert.Equal(0.9f, distances[1, 1], 5);
            // The nearest node to (1, 0.1) is at row 1, column 0, weights (1, 0), distance 0.1,
            // returned as Point(0, 1).
            Assert.Equal(new Point(0, 1), MatrixMath.GetMinIndex(distances));
            // Each of the three vectors lies 0.1 from its nearest node, so the map error is 0.1.
            Assert.Equal(0.1f, StructMath.CalculateError(map, data), 5);
            List<int>[,] batches = StructMath.GetBatches(map, data);
            // Vectors 0 and 2 are nearest node (1, 0) and vector 1 is nearest node (0, 1), so node
            // (0, 0) gets none. Indices come in ascending order.
            Assert.Equal(new[] { 0, 2 }, batches[1, 0]);
            Assert.Equal(new[] { 1 }, batches[0, 1]);
            Assert.Empty(batches[0, 0]);
        }
    }
}
