/*
 * Runs IxviDor.Performance helpers on tiny fixed inputs and prints the results. A 5x5 byte image
 * goes through local mean, variance and entropy over radius-1 windows. It also goes through a
 * horizontal gradient: the image is turned into floats by a radius-0 mean, convolved with a 1x3
 * kernel and normalised in place. A 2x2 map of Node2D weight vectors then yields the best-matching
 * node for one vector, the map error and each node's batch of vector indices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxviDor;
using IxviDor.Performance;

namespace Examples
{
    static class PerformanceExample
    {
        public static void Run()
        {
            byte[,] image = new byte[5, 5];
            for (int row = 0; row < 5; ++row)
            {
                for (int col = 0; col < 5; ++col)
                {
                    // Columns 0 and 1 hold 10 and columns 2 to 4 hold 200 + row, so every row has
                    // a vertical edge; row 3 reads 10 10 203 203 203.
                    image[row, col] = (byte)(col < 2 ? 10 : 200 + row);
                }
            }
            Print("Local mean, radius 1", MatrixMath.CalculateLocalStats(image, 1, new MeanCalculator()));
            Print("Local variance, radius 1", MatrixMath.CalculateLocalStats(image, 1, new VarianceCalculator()));
            Print("Local entropy, radius 1", MatrixMath.CalculateLocalStats(image, 1, new EntropyCalculator()));

            // As PerformanceTests shows for {1, 0, 0}, kernel entry 0 weighs the right-hand
            // neighbour and cells past the border count as 0. Each output is therefore right minus
            // left; row 0 (10 10 200 200 200) gives 10 190 190 0 -200.
            float[,] edges = ImageMaths.Convolve(MatrixMath.CalculateLocalStats(image, 0, new MeanCalculator()), new float[,] { { 1, 0, -1 } });
            // NormalizeSelf rescales in place so the smallest value becomes 0 and the largest 1,
            // as the table test shows for 1..6.
            MatrixMath.NormalizeSelf(edges);
            Print("Horizontal gradient, normalised", edges);

            List<List<Node2D>> map = new List<List<Node2D>>();
            for (int row = 0; row < 2; ++row)
            {
                map.Add(new List<Node2D>());
                for (int col = 0; col < 2; ++col)
                {
                    // Each node's weights equal its grid position, so node (1, 0) sits at the
                    // point (1, 0).
                    map[row].Add(new Node2D { Weights = new float[] { row, col } });
                }
            }
            List<float[]> data = new List<float[]> { new float[] { 0.1f, 0.2f }, new float[] { 0.9f, 0.1f }, new float[] { 0.8f, 0.9f } };
            // GetMinIndex returns a Point with X as the column and Y as the row, which is why Y is
            // printed as the row. For (0.9, 0.1) the nearest node is at row 1, column 0.
            Point winner = MatrixMath.GetMinIndex((float[,])StructMath.CalculateDistances(map, data[1]));
            Console.WriteLine("Best-matching node of (0.9, 0.1): row {0}, column {1}", winner.Y, winner.X);
            Console.WriteLine("Map error: {0}", StructMath.CalculateError(map, data));
            // Each cell lists the indices into data of the vectors whose nearest node it is. Here
            // vector 0 goes to (0, 0), vector 1 to (1, 0) and vector 2 to (1, 1), leaving (0, 1)
            // empty.
            List<int>[,] batches = StructMath.GetBatches(map, data);
            for (int row = 0; row < 2; ++row)
            {
                for (int col = 0; col < 2; ++col)
                {
                    // An empty batch prints nothing after "vectors".
                    Console.WriteLine("Node ({0}, {1}): vectors {2}", row, col, string.Join(", ", batches[row, col]));
                }
            }
        }

        static void Print(string title, float[,] m)
        {
            Console.WriteLine(title);
            for (int row = 0; row < m.GetLength(0); ++row)
            {
                for (int col = 0; col < m.GetLength(1); ++col)
                {
                    // Each value is right-aligned in 8 characters with at most two decimals, so
                    // the rows line up as a grid.
                    Console.Write("{0,8:0.##}", m[row, col]);
                }
                Console.WriteLine();
            }
        }
    }
}
