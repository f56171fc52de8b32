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

    /// <summary>
    /// A feed-forward network of layers of nodes. A node of the first layer reads
    /// its own input alone; a node of a later layer has one weight per node of
    /// the layer before.
    /// </summary>
    [Serializable]
    public class LayeredNeuralNetwork
    {
        private List<List<Node>> layers = new List<List<Node>>();

        public int OutputsNumber { get { return layers[layers.Count - 1].Count; } }

        public static LayeredNeuralNetwork CreateNetwork(NeuralNetProperties props)
        {
            Random rand = new Random();
            LayeredNeuralNetwork net = new LayeredNeuralNetwork();

            for (int ii = 0; ii < props.nodesNumber.Length; ++ii)
            {
                List<Node> layer = new List<Node>();
                for (int jj = 0; jj < props.nodesNumber[ii]; ++jj)
                {
                    Node node = new Node();
                    node.ActivationFunction = props.actFunctions[ii];
                    node.InitWeights(ii == 0 ? 0 : props.nodesNumber[ii - 1], rand);
                    layer.Add(node);
                }
                net.layers.Add(layer);
            }

            return net;
        }

        public int GetTotalConnectionsNumber()
        {
            return layers.Sum(layer => layer.Sum(node => node.Weights.Count));
        }

        /// <summary>
        /// Writes the weights layer by layer, node by node, in the order GetTotalConnectionsNumber counts them.
        /// </summary>
        public void SetConnectionWeights(List<float> weights)
        {
            int k = 0;
            foreach (Node node in layers.SelectMany(layer => layer))
            {
                node.Weights = weights.GetRange(k, node.Weights.Count);
                k += node.Weights.Count;
            }
        }

        public void Calculate(float[] x)
        {
            for (int jj = 0; jj < layers[0].Count; ++jj)
            {
                layers[0][jj].Calculate(new float[] { x[jj] });
            }

            for (int ii = 1; ii < layers.Count; ++ii)
            {
                float[] inputs = layers[ii - 1].Select(node => node.Output).ToArray();
                foreach (Node node in layers[ii])
                {
                    node.Calculate(inputs);
                }
            }
        }

        public void GetOutputs(ref List<float> outputs)
        {
            if (outputs == null)
            {
                outputs = new List<float>();
            }
            outputs.Clear();
            outputs.AddRange(layers[layers.Count - 1].Select(node => node.Output));
        }

        public void Save(string filename)
        {
            FileIO.Serialize(filename, this);
        }
    }
}
