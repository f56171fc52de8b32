using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using IxviDor.Atomics;

namespace IxviDor.Molecules.MachineLearning
{
    /// <summary>
    /// Generally, the properties of the trained neural network, i.e. the number
    /// of nodes and the activation functions of its layers.
    /// </summary>
    public class NeuralNetProperties
    {
        public int[] nodesNumber;
        public ActivationFunction[] actFunctions;
    }

    /// <summary>
    /// The simple neural node has its weights vector and bias. 
    /// Its output is calculated by the assigned activation function
    /// from the inputs, weights and bias.
    /// The number of inputs for a neuron should be the same as the number of weights.
    /// </summary>
    [Serializable]
    public class Node
    {
        private float a = 1.0f;
        
        private List<float> weights = new List<float>();
        public List<float> Weights { get { return weights; } set { weights = value; } }


        /// <summary>
        /// Result of activation function of node given some inputs
        /// x[num. of inputs] = weights[num. of inputs]
        /// </summary>
        public float Output { get; set; }

        public float Bias { get; set; }

        public ActivationFunction ActivationFunction { get; set; } // Node activation

        /// <summary>
        /// Initializes all weights with number of inputs.
        /// </summary>
        /// <param name="count">Number of input wires (connections)</param>
        public void InitWeights(int count, Random rand)
        {
            Bias = (float)(0.2 * rand.NextDouble() - 0.1);
            weights.AddRange(new float[count]);
            for (int ii = 0; ii < count; ++ii)
            {
                weights[ii] = (float)(0.2 * rand.NextDouble() - 0.1);
            }

            a = (float)(1 + rand.NextDouble());
        }

        public void Calculate(float[] x)
        {
            if (this.ActivationFunction == null)
            {
                throw new Exception("[Node.Calculate]: Undefined activation function.");
            }

            this.Output = ActivationFunction(weights.ToArray(), x, Bias, a);
        }
    }
}
