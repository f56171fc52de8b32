// Stand-in for the Encog neural network library, which no package registry here serves.
// Written from SeparableNE's calls alone: a feed-forward network of sigmoid layers with bias,
// its data sets, and resilient propagation (RPROP) training.
using System;
using System.Collections.Generic;
using System.Linq;
using Encog.Neural.Activation;
using Encog.Neural.NeuralData;
using Encog.Neural.Data.Basic;
using Encog.Neural.Networks.Layers;

namespace Encog.Neural.Activation
{
    public interface IActivationFunction
    {
        double Activate(double x);

        /// <summary>
        /// The derivative, given the function's value y.
        /// </summary>
        double DerivativeFromOutput(double y);
    }

    public class ActivationSigmoid : IActivationFunction
    {
        public double Activate(double x)
        {
            return 1.0 / (1.0 + Math.Exp(-x));
        }

        public double DerivativeFromOutput(double y)
        {
            return y * (1.0 - y);
        }
    }
}

namespace Encog.Neural.NeuralData
{
    public interface INeuralData
    {
        double[] Data { get; }
    }

    /// <summary>
    /// Pairs of an input and its ideal output.
    /// </summary>
    public interface INeuralDataSet : IEnumerable<Tuple<INeuralData, INeuralData>>
    {
        void Add(INeuralData input, INeuralData ideal);
    }
}

namespace Encog.Neural.Data.Basic
{
    public class BasicNeuralData : INeuralData
    {
        public BasicNeuralData(double[] data)
        {
            Data = data;
        }

        public double[] Data { get; private set; }
    }

    public class BasicNeuralDataSet : List<Tuple<INeuralData, INeuralData>>, INeuralDataSet
    {
        public void Add(INeuralData input, INeuralData ideal)
        {
            Add(Tuple.Create(input, ideal));
        }
    }
}

namespace Encog.Neural.Networks.Layers
{
    /// <summary>
    /// A layer of neurons. The first layer of a network passes its input on; each later layer
    /// applies its activation to the weighted sum of the layer before, plus a bias if it has one.
    /// </summary>
    public class BasicLayer
    {
        public BasicLayer(IActivationFunction activation, bool hasBias, int neuronCount)
        {
            Activation = activation;
            HasBias = hasBias;
            NeuronCount = neuronCount;
        }

        public IActivationFunction Activation { get; private set; }

        public bool HasBias { get; private set; }

        public int NeuronCount { get; private set; }
    }
}

namespace Encog.Neural.Networks
{
    public class NeuralStructure
    {
        private readonly BasicNetwork network;

        internal NeuralStructure(BasicNetwork network)
        {
            this.network = network;
        }

        /// <summary>
        /// Creates the weights and tags of the layers added so far.
        /// </summary>
        public void FinalizeStructure()
        {
            List<BasicLayer> layers = network.Layers;
            network.LayerTags = new Dictionary<string, BasicLayer>();
            for (int l = 0; l < layers.Count; l++)
            {
                network.LayerTags.Add(l == 0 ? "INPUT" : l == layers.Count - 1 ? "OUTPUT" : "HIDDEN" + l, layers[l]);
            }
            // A neuron's weights: one per neuron of the layer before, then its bias
            network.Weights = new double[layers.Skip(1).Select((layer, l) => layer.NeuronCount * (layers[l].NeuronCount + 1)).Sum()];
        }
    }

    public class BasicNetwork
    {
        private static readonly Random Rand = new Random();

        internal List<BasicLayer> Layers = new List<BasicLayer>();

        /// <summary>
        /// All weights, layer by layer, neuron by neuron, each neuron's bias last.
        /// </summary>
        internal double[] Weights;

        public BasicNetwork()
        {
            Structure = new NeuralStructure(this);
        }

        public NeuralStructure Structure { get; private set; }

        public IDictionary<string, BasicLayer> LayerTags { get; internal set; }

        public void AddLayer(BasicLayer layer)
        {
            Layers.Add(layer);
        }

        /// <summary>
        /// New random weights in [-1, 1].
        /// </summary>
        public void Reset()
        {
            for (int k = 0; k < Weights.Length; k++)
            {
                Weights[k] = 2 * Rand.NextDouble() - 1;
            }
        }

        public INeuralData Compute(INeuralData input)
        {
            return new BasicNeuralData(Forward(input.Data).Last());
        }

        /// <summary>
        /// The outputs of every layer for the given input.
        /// </summary>
        internal double[][] Forward(double[] input)
        {
            double[][] outputs = new double[Layers.Count][];
            outputs[0] = input;
            int k = 0;
            for (int l = 1; l < Layers.Count; l++)
            {
                outputs[l] = new double[Layers[l].NeuronCount];
                for (int j = 0; j < outputs[l].Length; j++)
                {
                    double sum = 0.0;
                    foreach (double x in outputs[l - 1])
                    {
                        sum += Weights[k++] * x;
                    }
                    sum += Layers[l].HasBias ? Weights[k] : 0.0;
                    k++;
                    outputs[l][j] = Layers[l].Activation.Activate(sum);
                }
            }
            return outputs;
        }
    }
}

namespace Encog.Neural.Networks.Training
{
    public interface ITrain
    {
        /// <summary>
        /// The mean squared error of the last iteration.
        /// </summary>
        double Error { get; }

        void Iteration();
    }
}

namespace Encog.Neural.Networks.Training.Propagation.Resilient
{
    /// <summary>
    /// Resilient propagation: each weight moves against the sign of its batch gradient by a step of
    /// its own, which grows while the sign holds and shrinks when it flips.
    /// </summary>
    public class ResilientPropagation : ITrain
    {
        private readonly BasicNetwork network;
        private readonly INeuralDataSet training;
        private readonly double[] lastGradients;
        private readonly double[] steps;

        public ResilientPropagation(BasicNetwork network, INeuralDataSet training)
        {
            this.network = network;
            this.training = training;
            lastGradients = new double[network.Weights.Length];
            steps = Enumerable.Repeat(0.1, network.Weights.Length).ToArray();
        }

        public double Error { get; private set; }

        /// <summary>
        /// One epoch: the gradients over the whole set by back-propagation, then one step per weight.
        /// </summary>
        public void Iteration()
        {
            List<BasicLayer> layers = network.Layers;
            double[] weights = network.Weights;
            double[] gradients = new double[weights.Length];
            double squares = 0.0;
            int count = 0;

            foreach (var pair in training)
            {
                double[][] outputs = network.Forward(pair.Item1.Data);
                int last = layers.Count - 1;
                double[] delta = new double[outputs[last].Length];
                for (int j = 0; j < delta.Length; j++)
                {
                    double e = outputs[last][j] - pair.Item2.Data[j];
                    squares += e * e;
                    count++;
                    delta[j] = e * layers[last].Activation.DerivativeFromOutput(outputs[last][j]);
                }

                int end = weights.Length;
                for (int l = last; l > 0; l--)
                {
                    double[] inputs = outputs[l - 1];
                    int start = end - delta.Length * (inputs.Length + 1);
                    double[] before = new double[inputs.Length];
                    for (int j = 0; j < delta.Length; j++)
                    {
                        int k = start + j * (inputs.Length + 1);
                        for (int i = 0; i < inputs.Length; i++)
                        {
                            gradients[k + i] += delta[j] * inputs[i];
                            before[i] += delta[j] * weights[k + i];
                        }
                        gradients[k + inputs.Length] += layers[l].HasBias ? delta[j] : 0.0;
                    }
                    for (int i = 0; i < before.Length; i++)
                    {
                        before[i] *= layers[l - 1].Activation.DerivativeFromOutput(inputs[i]);
                    }
                    delta = before;
                    end = start;
                }
            }

            for (int k = 0; k < weights.Length; k++)
            {
                double change = gradients[k] * lastGradients[k];
                if (change > 0)
                {
                    steps[k] = Math.Min(steps[k] * 1.2, 50.0);
                }
                else if (change < 0)
                {
                    steps[k] = Math.Max(steps[k] * 0.5, 1e-6);
                    gradients[k] = 0.0;
                }
                weights[k] -= Math.Sign(gradients[k]) * steps[k];
                lastGradients[k] = gradients[k];
            }

            Error = squares / count;
        }
    }
}
