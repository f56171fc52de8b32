using System;

namespace IxviDor.Molecules
{
    /// <summary>
    /// One sample of a data set: its input rows, its response (one-hot for a class) and
    /// the class it belongs to.
    /// </summary>
    [Serializable]
    public class TrainingSample
    {
        public float[,] Data;
        public float[,] Response;
        public int ClassID;
    }

    public delegate float ObjectiveFunction(float[] v);

    public delegate float DistanceMeasure1D(float[] a, float[] b);

    public delegate float DistanceMeasure2D(float[,] a, float[,] b);

    public delegate float ActivationFunction(float[] w, float[] x, float bias, float a);
}
