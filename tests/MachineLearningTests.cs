/*
 * xUnit tests of the IxviDor machine-learning and atomics code on clusters.dt, copied beside the
 * test assembly. xUnit builds a new instance per test, so each test gets freshly loaded train,
 * valid and test lists from the constructor. The tests pin the file split, the k-NN and
 * probabilistic classifiers and their save and load, vote counting with ties, activation and
 * objective functions, a layered network's forward pass, an evolutionary run, and vector and
 * matrix helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using IxviDor.Atomics;
using IxviDor.Molecules;
using IxviDor.Molecules.MachineLearning;
using Xunit;

namespace Tests
{
    public class MachineLearningTests
    {
        /// <summary>
        /// Uses the same row-0 distance as the example program, so both score the classifiers
        /// alike.
        /// </summary>
        static readonly DistanceMeasure2D Distance = (a, b) => VectorMath.MaxAbsDistance(a.GetRow(0), b.GetRow(0));
        readonly List<TrainingSample> train, valid, test;

        public MachineLearningTests()
        {
            MachineLearningElements.LoadProben1Data(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clusters.dt"), out train, out valid, out test);
        }

        /// <summary>
        /// Returns the error as a fraction from 0 to 1, not a percentage; empty data gives NaN.
        /// </summary>
        static float TestError(List<TrainingSample> data, Func<float[,], int> recognize)
        {
            return data.Count(s => recognize(s.Data) != s.ClassID) / (float)data.Count;
        }

        [Fact]
        public void LoadProben1DataSplitsTheFileAndReadsTheClassFromTheResponse()
        {
            // clusters.dt splits into 30 training, 15 validation and 15 test samples.
            Assert.Equal(new[] { 30, 15, 15 }, new[] { train.Count, valid.Count, test.Count });
            Assert.Equal(new float[] { 0.17f, 0.74f, 0.32f, 0.63f }, train[0].Data.GetRow(0));
            // The response is one-hot, and ClassID is the index of its 1: {0, 0, 1} gives class 2.
            Assert.Equal(new float[] { 0, 0, 1 }, test[2].Response.GetRow(0));
            Assert.Equal(2, test[2].ClassID);
        }

        [Fact]
        public void KnnClassifiersRecogniseTheTestSetAndSurviveSaveAndLoad()
        {
            KnnClassifier knn = new KnnClassifier();
            knn.Train(train, Distance, 3);
            WeightedKnnClassifier weighted = new WeightedKnnClassifier();
            weighted.Train(train, Distance, 3);
            KnnLooClassifier loo = new KnnLooClassifier();
            loo.Train(train, Distance);
            // GetTempFileName creates an empty file that Save then overwrites; the file is not
            // deleted afterwards.
            string file = Path.GetTempFileName();
            loo.Save(file);
            KnnLooClassifier loaded = new KnnLooClassifier();
            loaded.Load(file);

            Assert.Equal(0f, TestError(test, knn.Recognize));
            Assert.Equal(0f, TestError(test, weighted.Recognize));
            // The k chosen by leave-one-out training must be odd, and it must survive saving and
            // loading.
            Assert.Equal(1, loo.KValue % 2);
            Assert.Equal(loo.KValue, loaded.KValue);
            Assert.Equal(0f, TestError(test, loaded.Recognize));
            // Overwriting the file with a serialised list of strings makes Load throw
            // SerializationException instead of returning a half-read classifier.
            FileIO.Serialize(file, new List<string> { "not a classifier" });
            Assert.Throws<SerializationException>(() => loaded.Load(file));
        }

        [Fact]
        public void ProbabilisticClassifiersRecogniseTheTestSet()
        {
            const float eps = 0.2f;
            ProbabilisticClassifierCommittee committee = new ProbabilisticClassifierCommittee();
            committee.Train(3, train, 0.5f, new Random(1), eps);
            ProbabilisticBayesianClassifier bayes = new ProbabilisticBayesianClassifier();
            bayes.Train(train, 0.5f, new Random(1), eps);
            string file = Path.GetTempFileName();
            // A committee member saved alone loads back as a plain ProbabilisticClassifier with
            // the same test error.
            committee.Algorithms[0].Save(file);
            ProbabilisticClassifier loaded = new ProbabilisticClassifier();
            loaded.Load(file);

            Assert.Equal(0f, TestError(test, obj => committee.Recognize(obj, eps)));
            Assert.Equal(0f, TestError(test, obj => bayes.Recognize(obj, eps)));
            Assert.Equal(0f, TestError(test, obj => loaded.Recognize(obj, eps)));
            // A vector of 9s lies far from the training samples, and Recognize returns -1 for it
            // rather than any class.
            Assert.Equal(-1, loaded.Recognize(new float[,] { { 9, 9, 9, 9 } }, eps));

            // Class 0 at 0.4 and 0.8, class 1 at 1, two of them learnt by updates: at 0.8 the
            // posteriors favour class 0 where the averaged counts tie.
            List<TrainingSample> line = new[] { 0.4f, 1f, 0.8f }.Select(x => new TrainingSample { Data = new float[,] { { x } }, ClassID = x < 1 ? 0 : 1 }).ToList();
            ProbabilisticBayesianClassifier bayesOnLine = new ProbabilisticBayesianClassifier();
            bayesOnLine.Train(line, 0.5f, new Random(1), 0.5f);
            Assert.Equal(0, bayesOnLine.Recognize(new float[,] { { 0.8f } }, 0.5f));
        }

        [Fact]
        public void GetMaxClassIdNeedsAClearWinner()
        {
            // Class 4 wins 2 votes to 1. A 2 to 2 tie has no clear winner and returns the given
            // default -1, as does an empty dictionary.
            Assert.Equal(4, MachineLearningElements.GetMaxClassId(new Dictionary<int, int> { { 3, 1 }, { 4, 2 } }, -1));
            Assert.Equal(-1, MachineLearningElements.GetMaxClassId(new Dictionary<int, int> { { 3, 2 }, { 4, 2 } }, -1));
            Assert.Equal(-1, MachineLearningElements.GetMaxClassId(new Dictionary<int, float>(), -1));
            Assert.True(MachineLearningElements.Average(new List<VectorProb>()).IsEmpty());
        }

        [Fact]
        public void ActivationAndObjectiveFunctions()
        {
            float[] w = { 1, 2 }, x = { 3, 5 };
            // Expects (3 - 1) * (5 - 2) * 2 = 12 for these weights and inputs.
            Assert.Equal((3 - 1) * (5 - 2) * 2f, ActivationFunctions.Product(w, x, 0, 2));
            // Here w·x is 1*3 + 2*5 = 13. Quadratic expects 0.5 + 13² = 169.5 and Sigmoid the
            // logistic of 13.5, so the third argument acts as an added offset in both.
            Assert.Equal(0.5f + (1 * 3 + 2 * 5) * (1 * 3 + 2 * 5), ActivationFunctions.Quadratic(w, x, 0.5f, 1));
            Assert.Equal((float)(1 / (1 + Math.Exp(-(0.5 + 13)))), ActivationFunctions.Sigmoid(w, x, 0.5f, 1));
            Assert.Equal(3f, ActivationFunctions.Identity(w, x, 0, 1));
            // The sphere function of (3, 5) is 9 + 25 = 34, and the mixed-case name still
            // resolves. For the Rastrigin name the lookup throws exactly System.Exception, since
            // Assert.Throws does not accept subclasses.
            Assert.Equal(34f, ObjectiveFunctions.GetFunction("sphere FUNCTION")(x));
            Assert.Throws<Exception>(() => ObjectiveFunctions.GetFunction(ObjectiveFunctions.RASTRIGIN_FUNCTION));
        }

        [Fact]
        public void NetworkOutputsFollowTheWeightsWritten()
        {
            NeuralNetProperties props = new NeuralNetProperties();
            props.nodesNumber = new[] { 2, 3, 2 };
            props.actFunctions = new ActivationFunction[] { ActivationFunctions.Identity, ActivationFunctions.Sigmoid, ActivationFunctions.Sigmoid };
            LayeredNeuralNetwork net = LayeredNeuralNetwork.CreateNetwork(props);
            List<float> a = null, b = null;

            // A 2-3-2 network has 2*3 + 3*2 = 12 connections, with no separate bias weights
            // counted.
            Assert.Equal(2 * 3 + 3 * 2, net.GetTotalConnectionsNumber());
            // With every weight 0 the outputs cannot depend on the input, so (1, 0) and (0, 1)
            // must give equal outputs.
            net.SetConnectionWeights(Enumerable.Repeat(0f, 12).ToList());
            net.Calculate(new float[] { 1, 0 });
            net.GetOutputs(ref a);
            net.Calculate(new float[] { 0, 1 });
            net.GetOutputs(ref b);
            Assert.Equal(a, b);

            // With these 12 weights, input (1, 0) must raise both outputs above those for (0, 1).
            net.SetConnectionWeights(new List<float> { 5, -5, 5, -5, 5, -5, 1, 1, 1, 1, 1, 1 });
            net.Calculate(new float[] { 1, 0 });
            net.GetOutputs(ref a);
            net.Calculate(new float[] { 0, 1 });
            net.GetOutputs(ref b);
            Assert.Equal(2, net.OutputsNumber);
            Assert.True(a[0] > b[0] && a[1] > b[1]);
        }

        [Fact]
        public void EvolutionMinimisesTheSphereFunction()
        {
            NeuroEvolutionaryAlgorithm ea = new NeuroEvolutionaryAlgorithm();
            ea.FitnessFunction = ObjectiveFunctions.SphereFunction;
            ea.Run(new EAParameters { IndividualSize = 10, PopulationSize = 30, GenerationsNumber = 100, MutationRate = 0.2f, MutationStep = 0.1f });

            Assert.Equal(100, ea.FitnessStats.Count);
            // FitnessStats holds one entry per generation. The best individual must end below a
            // twentieth of the first generation's minimum, so the run has to improve markedly on
            // its random start.
            Assert.True(ea.BestIndividual.Fitness < ea.FitnessStats[0].Min / 20);
            // The stored fitness must equal the sphere function recomputed from the best genes.
            Assert.Equal(ea.BestIndividual.Fitness, ObjectiveFunctions.SphereFunction(ea.BestIndividual.Genes.ToArray()));
        }

        [Fact]
        public void AtomicsParseCorrelateAndCountVotes()
        {
            // Splitting on single spaces leaves empty strings, and the parsed vector has just 0.5
            // and 1, so empty entries are skipped.
            Assert.Equal(new float[] { 0.5f, 1 }, VectorMath.CreateFromStringsArray("0.5  1 ".Split(' ')));
            List<float[]> columns = new List<float[]> { new float[] { 1, 2, 4 }, new float[] { 2, 4, 8 }, new float[] { 3, 2, 0 } };
            // The second column is twice the first (correlation 1), and the third is 4 minus the
            // first (correlation -1).
            float[,] corr = MatrixMath.ComputeCorrelationMatrix(columns);
            Assert.Equal(1f, corr[0, 1], 5);
            Assert.Equal(-1f, corr[2, 0], 5);
            // Only the first three votes, 2, 0 and 2, are counted, giving class 2 twice and class
            // 0 once; the trailing 1 is left out.
            Assert.Equal(new Dictionary<int, int> { { 2, 2 }, { 0, 1 } }, VectorMath.GetPartialHistogram(new[] { 2, 0, 2, 1 }, 3, 3));
        }
    }
}
