/*
 * Loads the Proben1 file named by the first argument into training, validation and test lists. It
 * then trains six classifiers from IxviDor.Molecules.MachineLearning on the training list and
 * prints each one's test error through Print. After that it saves the k-NN classifier, loads it
 * back and scores it again, and finally runs PerformanceExample. The three k-NN variants share one
 * distance delegate. The three probabilistic ones each get a Random seeded with 1 and the same eps
 * for training and recognition. The validation list is only counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxviDor.Atomics;
using IxviDor.Molecules;
using IxviDor.Molecules.MachineLearning;

namespace Examples
{
    /// <summary>
    /// The libraries' example: the classifiers of IxviDor.Molecules.MachineLearning on the Proben1
    /// file given as the argument, then IxviDor.Performance on a small image and map.
    /// </summary>
    static class ClassifiersExample
    {
        static void Main(string[] args)
        {
            List<TrainingSample> train, valid, test;
            // Running without an argument throws IndexOutOfRangeException here, before anything is
            // loaded.
            MachineLearningElements.LoadProben1Data(args[0], out train, out valid, out test);
            Console.WriteLine("{0}: {1} training, {2} validation, {3} test samples", args[0], train.Count, valid.Count, test.Count);
            // Only row 0 of each sample's data matrix takes part in the distance; any further rows
            // are ignored.
            DistanceMeasure2D distance = (a, b) => VectorMath.MaxAbsDistance(a.GetRow(0), b.GetRow(0));
            // The same eps goes to every probabilistic Train call and to the matching Recognize
            // lambda.
            const float eps = 0.2f;

            KnnClassifier knn = new KnnClassifier();
            knn.Train(train, distance, 3);
            Print("KnnClassifier, k = 3", test, knn.Recognize);

            WeightedKnnClassifier weighted = new WeightedKnnClassifier();
            weighted.Train(train, distance, 3);
            Print("WeightedKnnClassifier, k = 3", test, weighted.Recognize);

            KnnLooClassifier loo = new KnnLooClassifier();
            loo.Train(train, distance);
            // No k is passed to this classifier; KValue is read only after Train has set it.
            Print("KnnLooClassifier, k = " + loo.KValue, test, loo.Recognize);

            ProbabilisticClassifier prob = new ProbabilisticClassifier();
            // A fixed seed of 1 for each probabilistic classifier makes repeated runs print the
            // same errors.
            prob.Train(train, 0.5f, new Random(1), eps);
            Print("ProbabilisticClassifier", test, obj => prob.Recognize(obj, eps));

            ProbabilisticClassifierCommittee committee = new ProbabilisticClassifierCommittee();
            committee.Train(5, train, 0.5f, new Random(1), eps);
            Print("ProbabilisticClassifierCommittee of 5", test, obj => committee.Recognize(obj, eps));

            ProbabilisticBayesianClassifier bayes = new ProbabilisticBayesianClassifier();
            bayes.Train(train, 0.5f, new Random(1), eps);
            Print("ProbabilisticBayesianClassifier", test, obj => bayes.Recognize(obj, eps));

            // Writes knn.bin into the current directory, replacing any file of that name.
            knn.Save("knn.bin");
            KnnClassifier loaded = new KnnClassifier();
            loaded.Load("knn.bin");
            Print("KnnClassifier saved to knn.bin and loaded back", test, loaded.Recognize);

            PerformanceExample.Run();
        }

        /// <summary>
        /// Scores a classifier by counting the test samples whose recognised class differs from
        /// ClassID, printed as a percentage; an empty test list prints NaN, since 0f / 0 is NaN.
        /// </summary>
        static void Print(string name, List<TrainingSample> test, Func<float[,], int> recognize)
        {
            float errors = test.Count(s => recognize(s.Data) != s.ClassID);
            Console.WriteLine("{0}: test error {1}%", name, 100f * errors / test.Count);
        }
    }
}
