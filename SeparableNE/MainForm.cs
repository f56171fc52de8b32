/*
 * Loads a Proben1-format data file into training, validation and test lists, then on Train runs
 * ten neuroevolution rounds. Each round evolves the weights of a three-layer network (net1) under
 * a fitness based on the correlation of its outputs over the training samples. It applies the best
 * genome and saves it to net1.nn, then uses net1's outputs as features for an Encog network
 * (net2). TrainAnn2 trains net2 with resilient propagation and TestCombinedNetwork scores net1
 * feeding net2 on the test set. net1 and net2 are fields shared by these methods, so net1 must
 * hold the chosen weights before net2 is built and tested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using IxviDor.Atomics;
using IxviDor.Molecules;
using IxviDor.Molecules.MachineLearning;
using Encog.Neural.Networks.Training.Propagation.Resilient;
using Encog.Neural.Data;
using Encog.Neural.Data.Basic;
using Encog.Neural.NeuralData;
using Encog.Neural.Networks;
using Encog.Neural.Activation;
using Encog.Neural.Networks.Layers;
using Encog.Neural.Networks.Training;

namespace SeparableNE
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// These three lists stay null until a file is loaded; ValidateData refuses training while
        /// any is null. Each sample's Data and Response are read through row 0 only.
        /// </summary>
        private List<TrainingSample> trainData;
        private List<TrainingSample> validData;
        private List<TrainingSample> testData;

        public MainForm()
        {
            InitializeComponent();
        }

        private void LoadTrainDataBtn_Click(object sender, EventArgs e)
        {
            DialogResult r = openFileDialog1.ShowDialog();
            if( r == DialogResult.OK)
            {
                string filename = openFileDialog1.FileName;
                dataFileBox.Text = filename;
                // Replaces all three lists through the out parameters. A cancelled dialog leaves
                // them and the file box unchanged.
                MachineLearningElements.LoadProben1Data(filename, out trainData, out validData, out testData);
            }
        }

        /// <summary>
        /// The fitness functions write every candidate's weights into net1. After a run, net1
        /// therefore holds the last evaluated genome, not the best one.
        /// </summary>
        LayeredNeuralNetwork net1;
        BasicNetwork net2;
        NeuroEvolutionaryAlgorithm ne;

        private void TrainBtn_Click(object sender, EventArgs e)
        {
            if (!this.ValidateData())
            {
                MessageBox.Show("Load training data.");
                return;
            }

            int inputsNumber = trainData[0].Data.Length;
            // The hidden width is the input count times alpha, truncated. For example, 9 inputs
            // with alpha 1.5 gives 13.5, so 13; alpha 0.1 gives 0.
            int outputsNumber = (int)(inputsNumber * AlphaNumeric.Value);

            List<Stats> rnet2stats = new List<Stats>();
            using (StreamWriter w = new StreamWriter("ne.log"))
            {
                w.WriteLine(String.Format("Data file:\t{0}", dataFileBox.Text));
                // Each round builds a new net1 and a new algorithm, so rounds share no weights or
                // population.
                for (int i = 0; i < 10; i++)
                {
                    net1 = CreateNetwork1(inputsNumber, outputsNumber);

                    ne = new NeuroEvolutionaryAlgorithm();

                    EAParameters ps = eaPropertiesControl1.Parameters;
                    // The genome length must equal net1's connection count so that one gene maps
                    // to one weight.
                    ps.IndividualSize = net1.GetTotalConnectionsNumber();
                    ne.FitnessFunction = FitnessFunctionCorrelation;
                    ne.NeuralNetwork = net1;

                    ne.Run(ps);

                    var st = ne.FitnessStats;

                    w.WriteLine(String.Format("NE run #{0}", i + 1));
                    FileIO.WriteStatsNumerate(w, st, true);
                    w.WriteLine();

                    // Reapplies the best genes because evaluation left net1 holding the last
                    // candidate's weights. Each round overwrites net1.nn, so the file keeps the
                    // final round's network.
                    ne.NeuralNetwork.SetConnectionWeights(ne.BestIndividual.Genes);
                    ne.NeuralNetwork.Save("net1.nn");
                    net1 = ne.NeuralNetwork;

                    // Trains net2 on the current net1. Its error-rate statistics are collected per
                    // round for the summary after the loop.
                    Stats rs = TrainAnn2();
                    rnet2stats.Add(rs);
                }

                w.WriteLine("Neural network #2 training results.");
                FileIO.WriteStatsNumerate(w, rnet2stats, true);
            }
        }

        private bool ValidateData()
        {
            if (trainData == null)
                return false;
            if (validData == null)
                return false;
            if (testData == null)
                return false;

            return true;
        }

        /// <summary>
        /// Input layer uses identity activation, followed by two sigmoid layers that are both
        /// outputsNumber wide.
        /// </summary>
        private static LayeredNeuralNetwork CreateNetwork1(int inputsNumber, int outputsNumber)
        {
            const int layers = 3;
            NeuralNetProperties nnProps = new NeuralNetProperties();

            nnProps.nodesNumber = new int[layers];
            nnProps.nodesNumber[0] = inputsNumber;
            nnProps.nodesNumber[1] = outputsNumber;
            nnProps.nodesNumber[2] = outputsNumber;

            nnProps.actFunctions = new ActivationFunction[layers];
            nnProps.actFunctions[0] = ActivationFunctions.Identity;
            nnProps.actFunctions[1] = ActivationFunctions.Sigmoid;
            nnProps.actFunctions[2] = ActivationFunctions.Sigmoid;

            return LayeredNeuralNetwork.CreateNetwork(nnProps);
        }

        /// <summary>
        /// Two sigmoid layers with bias and no hidden layer, mapping net1's outputs straight to the
        /// response width.
        /// </summary>
        private static BasicNetwork CreateNetworkEncog(int inputsNumber, int outputsNumber)
        {
            BasicNetwork net = new BasicNetwork();
            net.AddLayer(new BasicLayer(new ActivationSigmoid(), true, inputsNumber));
            net.AddLayer(new BasicLayer(new ActivationSigmoid(), true, outputsNumber));
            // The structure is finalized before Reset, which gives the new network its starting
            // weights.
            net.Structure.FinalizeStructure();
            net.Reset();

            return net;
        }

        private Stats TrainAnn2()
        {
            if (net1 == null)
                this.TrainBtn_Click(null, null);

            // The feature set is built once from net1's outputs and reused by all ten net2 runs
            // below.
            INeuralDataSet trainingSet = new BasicNeuralDataSet();

            for (int i = 0; i < trainData.Count; i++)
            {
                float[] singleData = trainData[i].Data.GetRow(0);
                net1.Calculate(singleData);
                List<float> output = null;
                net1.GetOutputs(ref output);
                double[] convertedOutput = output.ToArray().ConvertToDoubles();

                float[] response = trainData[i].Response.GetRow(0);
                double[] ideal = response.ConvertToDoubles();
                trainingSet.Add(new BasicNeuralData(convertedOutput), new BasicNeuralData(ideal));
            }

            List<String> lines = new List<string>();
            List<float> errors = new List<float>();
            for (int i = 0; i < 10; i++)
            {
                lines.Add(String.Format("Run #:\t{0}", i + 1));

                net2 = CreateNetworkEncog(net1.OutputsNumber, trainData[0].Response.Length);
                ITrain train = new ResilientPropagation(net2, trainingSet);
                // The epoch setting is split into ten blocks by integer division. 100 gives 10
                // iterations per block, 100 in total; 105 also gives 100 in total; the minimum of
                // 10 gives 1 per block. The do-while always runs at least one iteration.
                int epoch = (int)Net2EpochsNumeric.Value / 10;
                for (int e = 0; e < 10; e++)
                {
                    int c = 0;
                    do
                    {
                        train.Iteration();
                        c++;
                    } while (c < epoch);
                    // The label is the epoch count at the end of the block.
                    lines.Add(String.Format("{0}:\t{1}", (e + 1) * epoch, train.Error));
                    // Refreshing the box after every block shows progress while training runs.
                    ResBox.Lines = lines.ToArray();
                }

                // Scores the net2 just trained; this also updates the error and accuracy boxes.
                float err = this.TestCombinedNetwork();
                errors.Add(err);

                lines.Add(String.Format("Error rate:\t{0}", err));
                lines.Add("");

            }
            // Summarizes the ten test error rates.
            Stats rs = errors.ToArray().CalculateStats();
            lines.Add(rs.GetStatsString());
            lines.Add("");

            ResBox.Lines = lines.ToArray();

            String filename = "results_" + DateTime.Now.ToShortDateString() + "_" + DateTime.Now.ToLongTimeString() + "_.log";
            // Colons and slashes from the date and time strings become dots so the name is usable
            // as a file name.
            filename = filename.Replace(':', '.').Replace('/', '.');

            using (StreamWriter w = new StreamWriter(filename))
            {
                w.WriteLine("Data file:\t" + dataFileBox.Text);
                
                w.Write("Network architecture:\t -");
                // Writes each layer's neuron count to describe net2's shape.
                foreach (var l in net2.LayerTags)
                {
                    w.Write(String.Format("{0} - ", l.Value.NeuronCount));
                }
                w.WriteLine("");
                w.WriteLine("");

                foreach (var line in lines)
                {
                    w.WriteLine(line);
                }
            }

            return rs;
        }

        /// <summary>
        /// Counts test samples whose predicted class, the index of net2's largest output, differs
        /// from the index of the first 1 in the response. Returns that count as a percentage, e.g.
        /// 3 wrong of 150 gives 2. The accuracy box gets the complement, 98.
        /// </summary>
        private float TestCombinedNetwork()
        {
            int wc = 0;
            int count = testData.Count;
            for (int i = 0; i < count; i++)
            {
                float[] state = testData[i].Data.GetRow(0);
                net1.Calculate(state);
                List<float> outputs = null;
                net1.GetOutputs(ref outputs);

                double[] normalizedOutput = outputs.ToArray().ConvertToDoubles();

                INeuralData input = new BasicNeuralData(normalizedOutput); 
                INeuralData output =  net2.Compute(input);
                float[] converted = output.Data.CreateFromDoubles();
                int testOut = converted.IndexOfMax();

                float[] resp = testData[i].Response.GetRow(0);
                int realOut = resp.FirstIndexOf(1);

                if (testOut != realOut)
                    wc++;
            }

            float err = (100f * wc) / count;

            ErsBox.Text = String.Format("{0}", err);
            AccuracyBox.Text = String.Format("{0}", 100d * (count - wc) / count);

            return err;
        }

        /// <summary>
        /// Loads the candidate weights into net1 and collects its outputs for every training
        /// sample.
        /// </summary>
        public float FitnessFunctionCorrelation(float[] w)
        {
            net1.SetConnectionWeights(new List<float>(w));

            int len = trainData.Count;
            List<float[]> outputs = new List<float[]>();
            for (int i = 0; i < len; i++)
            {
                float[] data = trainData[i].Data.GetRow(0);
                net1.Calculate(data);
                List<float> output = null;
                net1.GetOutputs(ref output);
                outputs.Add(output.ToArray());
            }

            // Rows are samples and columns are output neurons. Splitting into columns gives one
            // value series per neuron for the correlation matrix.
            float[,] out1Matrix = MatrixMath.CreateFromRowsList(outputs);
            List<float[]> out1Cols = out1Matrix.ConvertToColumnsList();

            float[,] corrMatrix = MatrixMath.ComputeCorrelationMatrix(out1Cols);

            float[,] absMatrix = corrMatrix.Abs();

            // Averages the absolute correlations, so a negative and a positive correlation count
            // equally.
            return absMatrix.Mean();
        }

        /// <summary>
        /// Alternative fitness that rates a genome by how well a fresh net2 learns the targets from
        /// net1's outputs. It replaces the net2 field as a side effect.
        /// </summary>
        public float FitnessFunctionAnnTrain(float[] w)
        {
            net1.SetConnectionWeights(new List<float>(w));

            int resLen = trainData[0].Response.Length;
            net2 = CreateNetworkEncog(net1.OutputsNumber, resLen);
            INeuralDataSet trainingSet = new BasicNeuralDataSet();

            int len = trainData.Count;
            for (int i = 0; i < len; i++)
            {
                float[] data = trainData[i].Data.GetRow(0);
                net1.Calculate(data);
                List<float> output = null;
                net1.GetOutputs(ref output);
                double[] convOutput = output.ToArray().ConvertToDoubles();
                float[] response = trainData[i].Response.GetRow(0);
                double[] ideal = response.ConvertToDoubles();
                trainingSet.Add(new BasicNeuralData(convOutput), new BasicNeuralData(ideal));
            }

            float err = 0f;
            for( int i = 0; i < 3; i++)
            {
                // Each of the three trials starts from reset weights on the same feature set.
                net2.Reset();
                ITrain train = new ResilientPropagation(net2, trainingSet);

                // train the neural network
                int epoch = 1;
                // epoch starts at 1 and the loop stops when it reaches 50, so each trial runs 49
                // iterations.
                do
                {
                    train.Iteration();
                    epoch++;
                } while (epoch < 50);


                // The three errors are summed, then averaged below.
                err += (float)train.Error;
            }

            return err / 3f;
        }
    }
}
