/*
 * Provides classifiers that label a sample, a float matrix whose rows are feature vectors, with an
 * integer class id, plus a sphere objective function and activation functions of the form f(w, x,
 * bias, a). KnnClassifier keeps the training samples and votes among the nearest ones under a
 * static, shared distance measure. WeightedKnnClassifier weights those votes by distance, and
 * KnnLooClassifier picks k by leave-one-out error. ProbabilisticClassifier turns sample rows into
 * VectorProb entries that hold a vector and per-class counts, merges near rows while it trains,
 * and votes by counting matches. The Bayesian subclass turns counts into posteriors, and a
 * committee sums the votes of several separately seeded instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using IxviDor.Atomics;
using ObjFunction = IxviDor.Molecules.ObjectiveFunction;

namespace IxviDor.Molecules.MachineLearning
{
    /// <summary>
    /// Maps names to objective functions; Functions() lists only the names that GetFunction can
    /// resolve.
    /// </summary>
    public class ObjectiveFunctions
    {
        public static string SPHERE_FUNCTION = "Sphere function";
        public static string RASTRIGIN_FUNCTION = "Rastrigin's function";
        public static string ROSENBROCK_FUNCTION = "Rosenbrock's function";

        public static string[] Functions()
        {
            return new string[]
            {
                SPHERE_FUNCTION
            };
        }

        /// <summary>
        /// The name is compared with SPHERE_FUNCTION ignoring case, so "sphere FUNCTION" also
        /// resolves; any other name, null included, throws.
        /// </summary>
        public static ObjFunction GetFunction(string name)
        {
            if (string.Compare(name, SPHERE_FUNCTION, ignoreCase: true) == 0)
            {
                return SphereFunction;
            }

            throw new Exception("Unknown objective function");
        }

        /// <summary>
        /// Returns the sum of squares of v, so [1, 2] gives 5 and an empty array gives 0.
        /// </summary>
        public static float SphereFunction(float[] v)
        {
            float result = 0.0f;

            foreach (float x in v)
            {
                result += x * x;
            }

            return result;
        }
    }

    public class ActivationFunctions
    {
        #region Functions

        /// <summary>
        /// Adds x[i]*x[i]*D[i,i] once and each pair above the diagonal twice, where D is built from
        /// w by VectorMath.DyadicProduct. The doubling stands in for D[j,i], so for a symmetric D
        /// this is a * (bias + xᵀDx). The bias sits inside the scaling, so it is multiplied by a as
        /// well. D must be at least x.Length by x.Length.
        /// </summary>
        public static float Quadratic(float[] w, float[] x, float bias, float a)
        {
            int size = x.Length;

            // Get the diadic product 
            float[,] diad = VectorMath.DyadicProduct(w);

            float result = bias;

            for (int ii = 0; ii < size; ++ii)
            {
                result += x[ii] * x[ii] * diad[ii, ii];

                for (int jj = ii + 1; jj < size; ++jj)
                {
                    result += 2 * x[ii] * x[jj] * diad[ii, jj];
                }
            }

            return result * a;
        }

        /// <summary>
        /// Returns a times the product of the differences x[i] - w[i], and bias is not used. For x
        /// = [3, 5] and w = [1, 2] this is a * 2 * 3 = 6a; an empty x gives a. w needs at least
        /// x.Length entries.
        /// </summary>
        public static float Product(float[] w, float[] x, float bias, float a)
        {
            int size = x.Length;
            float result = 1.0f;

            for (int ii = 0; ii < size; ++ii)
            {
                float d = x[ii] - w[ii];
                result *= d;
            }
            return result * a;
        }

        /// <summary>
        /// Returns exp(-a * |x - w|² / 2), a bump centred on w that narrows as a grows: 1 when x
        /// equals w, and exp(-a) when the squared distance is 2. bias is not used.
        /// </summary>
        public static float Gaussian(float[] w, float[] x, float bias, float a)
        {
            int size = x.Length;
            float s = 0.0f;

            for (int ii = 0; ii < size; ++ii)
            {
                float d = x[ii] - w[ii];
                s += d * d;
            }

            return (float)Math.Exp(-s * a * 0.5);
        }

        /// <summary>
        /// Logistic function of bias + w·x with slope a: a net value of 0 gives 0.5, and large
        /// positive net values approach 1. The loop runs over w, so x must have at least w.Length
        /// entries.
        /// </summary>
        public static float Sigmoid(float[] w, float[] x, float bias, float a)
        {
            float netValue = bias;
            for (int ii = 0; ii < w.Length; ii++)
            {
                netValue += x[ii] * w[ii];
            }
            return (float)(1.0/(1.0 + Math.Exp(-a*netValue)));
        }

        /// <summary>
        /// Returns the first input and ignores w, bias and a. LayeredNeuralNetwork.Calculate gives
        /// each first-layer node a one-element input, which this passes through unchanged.
        /// </summary>
        public static float Identity(float[] w, float[] x, float bias, float a)
        {
            return x[0];
        }

        #endregion // Functions
    }

    /// <summary>
    /// Binds only the types that a saved classifier holds, so that loading a file creates no
    /// object of any other type.
    /// </summary>
    internal class ClassifierBinder : SerializationBinder
    {
        /// <summary>
        /// Open generic types allowed in a classifier file. The last entry is the generic
        /// definition of the run-time class of EqualityComparer&lt;int&gt;.Default, so that
        /// comparer class can bind too.
        /// </summary>
        private static readonly Type[] genericTypes =
        {
            typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
            EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition()
        };

        /// <summary>
        /// Type.GetType with throwOnError true throws when the type cannot be found, and a found
        /// type that IsAllowed rejects throws SerializationException; either exception ends
        /// Deserialize.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, true);
            if (!IsAllowed(type))
            {
                throw new SerializationException("A classifier file may not hold " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Accepts a type that is primitive or declared in this assembly. Arrays are judged by
        /// their element type, and generic types need an allowed definition and allowed arguments,
        /// checked recursively. For example, Dictionary&lt;int, List&lt;float&gt;&gt; passes, while
        /// List&lt;Uri&gt; fails on its argument.
        /// </summary>
        private static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return genericTypes.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsAllowed);
            }
            return type.IsPrimitive || type.Assembly == typeof(ClassifierBinder).Assembly;
        }
    }

    /// <summary>
    /// Train keeps the sample list by reference together with k and the class count, and Recognize
    /// ranks every stored sample by its distance to the query. The distance measure is a static
    /// property, so it is shared by all instances and is not written to a saved file. It must be
    /// set, by Train or directly, before Recognize runs, and that includes after Load.
    /// </summary>
    [Serializable]
    public class KnnClassifier
    {
        /// <summary>
        /// Returned when no class wins, and used as the sentinel id at the end of each distance
        /// list.
        /// </summary>
        protected const int UNDEFINED_CLASS_ID = -1;

        public int KValue
        {
            get { return kValue; }
        }

        protected int kValue = 1;
        /// <summary>
        /// Number of distinct class ids in the training data; -1 until Train or Load sets it.
        /// </summary>
        protected int classCount = UNDEFINED_CLASS_ID;

        protected List<TrainingSample> tData;
        public List<TrainingSample> TrainingData
        {
            get { return tData; }
        }

        public static DistanceMeasure2D DistanceMeasure { get; set; }

        /// <summary>
        /// The list is kept by reference, so later changes to data change what Recognize sees.
        /// Setting DistanceMeasure here replaces it for every instance.
        /// </summary>
        public void Train(List<TrainingSample> data, DistanceMeasure2D distMeasure, int k)
        {
            tData = data;
            KnnClassifier.DistanceMeasure = distMeasure;
            classCount = MachineLearningElements.CalculateClasses(data.ToArray());
            kValue = k;
        }

        /// <summary>
        /// Builds distances in ascending order, with class ids in a parallel list, by insertion,
        /// then hands both lists to GetWinningClassId. The float.MaxValue sentinel always stays
        /// last, so each list holds one entry more than the number of samples inserted.
        /// </summary>
        public int Recognize(float[,] obj)
        {
            // Container for distances of objects
            List<float> dists = new List<float>();
            // Container for corresponding class ids
            List<int> ids = new List<int>();

            // Init containers for at least one found object
            dists.Add(float.MaxValue);
            // The sentinel gives the insertion loop an entry to compare against. A distance that
            // is not below float.MaxValue, or NaN, finds no larger entry and is dropped.
            ids.Add(UNDEFINED_CLASS_ID);

            // Calculate the distance measure for given object and stored data
            foreach (TrainingSample sample in tData)
            {
                float d = DistanceMeasure(sample.Data, obj);

                // Sort all entries and store the distances together with their class ids
                for (int kk = 0; kk < dists.Count; ++kk)
                {
                    // Inserting before the first strictly larger entry keeps the list sorted and
                    // places a tie after earlier equal distances: with [1, 3, Max], d = 3 gives
                    // [1, 3, 3, Max].
                    if (dists[kk] > d)
                    {
                        dists.Insert(kk, d);
                        ids.Insert(kk, sample.ClassID);
                        break;
                    }
                }
            }

            return GetWinningClassId(dists, ids, kValue, classCount);
        }
        
        /// <summary>
        /// Builds vote counts with VectorMath.GetPartialHistogram from the ranked ids, curK and
        /// clCount. It returns the key that alone holds the highest count, and UNDEFINED_CLASS_ID
        /// when two or more keys share it.
        /// </summary>
        public virtual int GetWinningClassId(List<float> dists, List<int> clIds, int curK, int clCount)
        {
            Dictionary<int, int> votes = VectorMath.GetPartialHistogram(clIds.ToArray(), clCount, curK);
            int[] hist = new int[votes.Values.Count];
            votes.Values.CopyTo(hist, 0);

            // Found the class with highest votes
            int max = VectorMath.Max(hist);
            // Count the occurrences of high vote
            int numWinnerVotes = VectorMath.Calculate(hist, max);
            // Example: votes {0: 2, 1: 1} have their maximum once, giving class 0, while votes {0:
            // 1, 1: 1} tie and give -1.
            if (numWinnerVotes == 1) // We have a clear winner
            {
                int i = VectorMath.FirstIndexOf(hist, max);
                // A Dictionary enumerates Keys and Values in the same order, so index i of hist
                // belongs to keys[i].
                int[] keys = new int[votes.Keys.Count];
                votes.Keys.CopyTo(keys, 0);
                return keys[i];
            }

            // Undefined class label - indecisive
            return UNDEFINED_CLASS_ID;
        }

        /// <summary>
        /// Serializes this object, with its run-time type, to filename; FileMode.Create overwrites
        /// an existing file.
        /// </summary>
        public virtual void Save(string filename)
        {
            IFormatter formatter = new BinaryFormatter();

            using (Stream stream = new FileStream(filename,
                                                  FileMode.Create,
                                                  FileAccess.Write,
                                                  FileShare.None))
            {
                formatter.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Reads the file through ClassifierBinder, then copies k and the samples into this
        /// instance instead of replacing it; the cast accepts any KnnClassifier subclass. The class
        /// count is recomputed from the loaded samples, so a file without samples leaves an empty
        /// list and a count of 0.
        /// </summary>
        public virtual void Load(string filename)
        {
            IFormatter formatter = new BinaryFormatter { Binder = new ClassifierBinder() };

            KnnClassifier h;
            using (Stream stream = new FileStream(filename,
                                                  FileMode.Open,
                                                  FileAccess.Read,
                                                  FileShare.None))
            {
                h = (KnnClassifier)formatter.Deserialize(stream);
            }

            this.kValue = h.kValue;
            this.tData = new List<TrainingSample>();

            if (h.tData != null)
            {
                foreach (TrainingSample si in h.tData)
                {
                    tData.Add(si);
                }
            }

            this.classCount = MachineLearningElements.CalculateClasses(tData.ToArray());
        }
    }

    /// <summary>
    /// Picks the class whose nearest curK neighbours add up to the largest total weight
    /// exp(-distance), so near neighbours count more than far ones.
    /// </summary>
    [Serializable]
    public class WeightedKnnClassifier : KnnClassifier
    {
        /// <summary>
        /// Class ids index classWeights, so they must run from 0 to classCount - 1, and the first
        /// curK ranked entries must come before the sentinel. Example with curK = 3, distances [0,
        /// 1, 2] and ids [1, 0, 0]: class 1 gets 1.0 and class 0 gets 0.368 + 0.135 = 0.503, so
        /// class 1 wins.
        /// </summary>
        public override int GetWinningClassId(List<float> dists, List<int> clIds, int curK, int clCount)
        {
            float[] classWeights = new float[classCount];

            // Sum all weights so we may normalize it later
            for (int jj = 0; jj < curK; ++jj)
            {
                classWeights[clIds[jj]] += (float)Math.Exp(-dists[jj]);
            }

            int maxProbIndex = 0;
            float maxProb = classWeights[0];
            // Only a strictly larger weight replaces the best, so a tie keeps the lower index.
            // Unlike the base method, this never returns UNDEFINED_CLASS_ID.
            for (int ii = 1; ii < classWeights.Length; ++ii)
            {
                // Choose the most probable one
                if (maxProb < classWeights[ii])
                {
                    maxProbIndex = ii;
                    maxProb = classWeights[ii];
                }
            }

            return maxProbIndex;
        }
    }

    /// <summary>
    /// Learns VectorProb entries, each a feature vector with per-class counts, from the rows of
    /// training samples. A row within eps of existing entries adds a new entry: the average of
    /// those neighbours, with this row's class count raised by one. Recognition averages the
    /// entries that match each query row and sums their counts as votes.
    /// </summary>
    [Serializable]
    public class ProbabilisticClassifier
    {
        protected List<VectorProb> tData = new List<VectorProb>();
        protected int classCount = -1;

        /// <summary>
        /// Draws round(count * seedRate) samples at random, without replacement, as the seed,
        /// builds the first entries from them, then passes each remaining sample to Update in list
        /// order. For 10 samples and seedRate 0.25, numSeed = (int)(2.5 + 0.5) = 3. Only the copy
        /// is reduced, never the caller's list.
        /// </summary>
        public void Train(List<TrainingSample> data, float seedRate, Random rand, float eps)
        {
            // Make a copy of data
            List<TrainingSample> dataCopy = new List<TrainingSample>(data);
            classCount = MachineLearningElements.CalculateClasses(dataCopy.ToArray());

            int numSeed = (int)(dataCopy.Count * seedRate + 0.5f);

            // Get the subset of random seed vectors
            List<TrainingSample> seed = new List<TrainingSample>();

            for (int ii = 0; ii < numSeed; ++ii)
            {
                // Removing each pick from the copy keeps repeats out of the seed and leaves
                // exactly the non-seed samples for the Update pass.
                int idx = rand.Next(dataCopy.Count);
                seed.Add(dataCopy[idx]);
                dataCopy.RemoveAt(idx);
            }

            Seed(seed, classCount, eps);

            foreach (TrainingSample ts in dataCopy)
            {
                Update(ts, classCount, eps);
            }
        }

        /// <summary>
        /// Clears the entries and rebuilds them from the seed alone. Each seed row is compared with
        /// the one-count entries that ConvertToVectorProbs makes from the same seed, not with
        /// entries added during this loop, so the order of seed samples does not change which
        /// entries are produced. When eps is above a row's distance to itself, each row finds at
        /// least itself.
        /// </summary>
        public virtual void Seed(List<TrainingSample> data, int clCount, float eps)
        {
            tData.Clear();
            List<VectorProb> vps = MachineLearningElements.ConvertToVectorProbs(data);
            // Now generate hyper cube for each row in the matrix (V) and category classId

            foreach (TrainingSample ts in data)
            {
                List<float[]> rows = MatrixMath.ConvertToRowsList(ts.Data);
                AddSeed(vps, rows, ts.ClassID, clCount, eps);
            }
        }

        /// <summary>
        /// For each row, finds the entries of vprobs within eps under VectorMath.MaxAbsDistance and
        /// appends exactly one new entry to tData. That entry is the row itself with count 1 for
        /// classId when nothing is near; otherwise it is the average of all near entries with
        /// classId's count raised by one. The near entries stay, so tData grows by one entry per
        /// row.
        /// </summary>
        protected virtual void AddSeed(List<VectorProb> vprobs, List<float[]> rows, int classId, int clCount, float eps)
        {
            foreach (float[] srow in rows)
            {
                List<VectorProb> similar =
                    MachineLearningElements.GetSimilarVectorProbEntries(vprobs,
                                                                        srow,
                                                                        VectorMath.MaxAbsDistance,
                                                                        eps);
                // Test the training data for similar enough vector according threshold epsilon.
                // If there is no similar enough vector, innitialize myself with current one.
                if (similar.Count == 0)
                {
                    // Add vector
                    VectorProb vp = new VectorProb();
                    vp.Init(srow);
                    vp.counts.Add(classId, 1);
                    tData.Add(vp);
                }
                else // Similar vector(s) found
                {
                    // Average all similar items
                    VectorProb average = MachineLearningElements.Average(similar);

                    // Increment classId frequency
                    if (average.counts.ContainsKey(classId))
                    {
                        average.counts[classId] += 1;
                    }
                    else
                    {
                        average.counts.Add(classId, 1);
                    }

                    tData.Add(average);
                }
            }
        }

        /// <summary>
        /// Compares the sample's rows with all current entries, including those added by earlier
        /// updates and earlier rows, so the result depends on the order in which samples arrive.
        /// </summary>
        public virtual void Update(TrainingSample sample, int clCount, float eps)
        {
            List<float[]> rows = MatrixMath.ConvertToRowsList(sample.Data);
            AddSeed(tData, rows, sample.ClassID, clCount, eps);
        }

        /// <summary>
        /// Returns the class with the single highest vote total, or -1 when there are no votes or
        /// two classes share the top total.
        /// </summary>
        public virtual int Recognize(float[,] obj, float eps)
        {
            Dictionary<int, int> votes = this.GetClassVotes(obj, eps);

            return MachineLearningElements.GetMaxClassId(votes, failClassId: -1);
        }

        /// <summary>
        /// For each query row, averages the entries that VectorMath.Equal matches within eps and
        /// adds that average's counts to the class totals. Averaging keeps one row from outweighing
        /// another because it has more matches: two matches with counts {0: 2} and {0: 4} add their
        /// average of 3 for class 0.
        /// </summary>
        public Dictionary<int, int> GetClassVotes(float[,] obj, float eps)
        {
            List<float[]> rows = MatrixMath.ConvertToRowsList(obj);
            Dictionary<int, int> votes = new Dictionary<int, int>();

            // For each row, find all vector pairs in training data.
            // Then count frequency of each class and update "votes".
            foreach (float[] v in rows)
            {
                List<VectorProb> vptmp = FindAllVectorPairs(v, eps);
                VectorProb avp = MachineLearningElements.Average(vptmp);
                // Update votes if avp is filled with some content
                if (!avp.IsEmpty())
                {
                    foreach (var kvp in avp.counts)
                    {
                        if (!votes.ContainsKey(kvp.Key))
                        {
                            votes.Add(kvp.Key, 0);
                        }

                        votes[kvp.Key] += kvp.Value;
                    }
                }
            }

            return votes;
        }

        /// <summary>
        /// Returns the entries that match, in list order, and an empty list when none match.
        /// </summary>
        protected List<VectorProb> FindAllVectorPairs(float[] v, float eps)
        {
            if (tData.Count == 0)
            {
                return new List<VectorProb>();
            }

            List<VectorProb> resvp = new List<VectorProb>();

            foreach (VectorProb vp in tData)
            {
                if (VectorMath.Equal(vp.vector, v, eps))
                {
                    resvp.Add(vp);
                }
            }

            return resvp;
        }

        public int GetTrainingVectorsCount()
        {
            return tData.Count;
        }

        public virtual void Save(string filename)
        {
            FileIO.Serialize(filename, this);
        }

        /// <summary>
        /// Copies the stored entries into a new list. The cast accepts subclasses, so a saved
        /// Bayesian classifier restores its entries together with their stored probs. The class
        /// count becomes the number of distinct class keys across all entries' counts, or -1 when
        /// there are no entries.
        /// </summary>
        public virtual void Load(string filename)
        {
            IFormatter formatter = new BinaryFormatter { Binder = new ClassifierBinder() };

            ProbabilisticClassifier h;
            using (Stream stream = new FileStream(filename,
                                                  FileMode.Open,
                                                  FileAccess.Read,
                                                  FileShare.None))
            {
                h = (ProbabilisticClassifier)formatter.Deserialize(stream);
            }

            this.tData = new List<VectorProb>();

            if (h.tData != null)
            {
                foreach (VectorProb vp in h.tData)
                {
                    tData.Add(vp);
                }
            }

            this.classCount = tData.Count > 0 ? MachineLearningElements.SumCounts(tData).Count : -1;
        }
    }

    /// <summary>
    /// Being a struct, each copy shares the same vector array and dictionaries, so changes made
    /// through a copy's dictionaries reach the original. default(VectorProb) has all three fields
    /// null and counts as empty.
    /// </summary>
    [Serializable]
    public struct VectorProb
    {
        public float[] vector; // We work on normalized vectors
        public Dictionary<int, float> probs;
        public Dictionary<int, int> counts;

        public bool IsEmpty()
        {
            return (vector == null);
        }

        /// <summary>
        /// Keeps v itself rather than a copy of it, and starts with empty probs and counts.
        /// </summary>
        public void Init(float[] v)
        {
            vector = v;
            probs = new Dictionary<int, float>();
            counts = new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// Holds several ProbabilisticClassifiers trained on the same data with one shared Random, so
    /// each draws a different seed set; Recognize adds up their class votes.
    /// </summary>
    [Serializable]
    public class ProbabilisticClassifierCommittee
    {
        private List<ProbabilisticClassifier> probc =
            new List<ProbabilisticClassifier>();

        public List<ProbabilisticClassifier> Algorithms
        {
            get { return probc; }
        }

        /// <summary>
        /// Replaces any earlier members. Each member draws its seed from the point where the
        /// previous member left rand.
        /// </summary>
        public void Train(int count, List<TrainingSample> data, float seedRate, Random rand, float eps)
        {
            probc.Clear();

            for (int ii = 0; ii < count; ++ii)
            {
                ProbabilisticClassifier clsf = new ProbabilisticClassifier();
                clsf.Train(data, seedRate, rand, eps);
                probc.Add(clsf);
            }
        }

        /// <summary>
        /// Adds every member's votes into one table and picks its single highest class; the result
        /// is -1 when the committee is empty, nothing matched, or the top total is shared.
        /// </summary>
        public int Recognize(float[,] obj, float eps)
        {
            if (probc.Count == 0)
            {
                return -1;
            }

            Dictionary<int, int> votes = new Dictionary<int, int>();

            foreach (ProbabilisticClassifier cl in probc)
            {
                Dictionary<int, int> algoVotes = cl.GetClassVotes(obj, eps);
                StructMath.Accumulate(ref votes, algoVotes);
            }

            return MachineLearningElements.GetMaxClassId(votes, failClassId: -1);
        }
    }
    
    /// <summary>
    /// Adds class priors, kept as per-sample class counts. After each Seed or Update it rewrites
    /// every entry's probs as posterior probabilities, and recognition sums these posteriors
    /// instead of raw counts.
    /// </summary>
    [Serializable]
    public class ProbabilisticBayesianClassifier : ProbabilisticClassifier
    {
        protected Dictionary<int, int> classCounts = new Dictionary<int,int>();

        public override void Seed(List<TrainingSample> data, int clCount, float eps)
        {
            base.Seed(data, clCount, eps);

            // The class priors are the class frequencies of the seed and of each later update
            classCounts.Clear();
            foreach (TrainingSample ts in data)
            {
                StructMath.Accumulate(ref classCounts, new Dictionary<int, int> { { ts.ClassID, 1 } });
            }

            RecalculatePosteriors();
        }

        public override void Update(TrainingSample sample, int clCount, float eps)
        {
            base.Update(sample, clCount, eps);

            StructMath.Accumulate(ref classCounts, new Dictionary<int, int> { { sample.ClassID, 1 } });
            RecalculatePosteriors();
        }

        /// <summary>
        /// The likelihood of class c in an entry is its count for c times totalInv[c], taken from
        /// the per-class totals over all entries. probs[c] becomes likelihood times prior, divided
        /// by the sum of those products over the entry's classes. Example: likelihoods {0: 0.5, 1:
        /// 0.25} with priors {0: 0.5, 1: 0.5} give products 0.25 and 0.125, which sum to 0.375, so
        /// probs become {0: 0.667, 1: 0.333}. Each call walks every entry, so training time grows
        /// with the square of the entry count.
        /// </summary>
        public void RecalculatePosteriors()
        {
            // Calculate probabilities from number of occurrences of classes accross
            // all hyper cubes.
            // P(c,vp) = number_of_occurrences(class=c,vp) / 
            //              {for_all_classes_d: number_of_occurrences(class==d, vp)}
            Dictionary<int, int> total = MachineLearningElements.SumCounts(tData);

            Dictionary<int,float> totalInv = total.Inverse();
            Dictionary<int,float> classProbs = classCounts.ConvertToProbabilities();

            // Copy according occurrences to probs and normalize it
            foreach (VectorProb vp in tData)
            {
                // Set probabilities from counts occurences
                vp.probs.Clear();
                // vp is a copy, but Clear and Add act on the probs dictionary it shares with the
                // stored entry, so the stored entry is updated.
                foreach (var kvp in vp.counts)
                {
                    // Every class in an entry's counts came from a sample that was also counted
                    // into the totals and into classCounts, so both lookups find their key.
                    vp.probs.Add(kvp.Key, (kvp.Value) * totalInv[kvp.Key]);
                }

                float normalizationCoeff = 0.0f;
                // Sum of all probabilities within this vector probabioity
                foreach (var kvp in vp.probs)
                {
                    normalizationCoeff += (kvp.Value) * classProbs[kvp.Key];
                }
                normalizationCoeff = 1.0f / normalizationCoeff;

                // Normalize probabilities
                foreach (var kvp in classProbs)
                {
                    if (vp.probs.ContainsKey(kvp.Key))
                    {
                        vp.probs[kvp.Key] = vp.probs[kvp.Key] * kvp.Value * normalizationCoeff;
                    }
                }
            }
        }

        /// <summary>
        /// Works like GetClassVotes but sums the averaged posteriors of the matching entries for
        /// each row, so the results are sums over rows, not probabilities.
        /// </summary>
        public Dictionary<int, float> GetClassProbabilities(float[,] obj, float eps)
        {
            List<float[]> rows = MatrixMath.ConvertToRowsList(obj);
            Dictionary<int, float> resultProbs = new Dictionary<int, float>();

            // For each row, find all vector pairs in training data.
            // Then sum the posterior probability of each class.
            foreach (float[] v in rows)
            {
                List<VectorProb> vptmp = FindAllVectorPairs(v, eps);
                VectorProb avp = MachineLearningElements.Average(vptmp);

                if (!avp.IsEmpty())
                {
                    foreach (var kvp in avp.probs)
                    {
                        if (!resultProbs.ContainsKey(kvp.Key))
                        {
                            resultProbs.Add(kvp.Key, 0.0f);
                        }

                        resultProbs[kvp.Key] += kvp.Value;
                    }
                }
            }

            return resultProbs;
        }

        /// <summary>
        /// GetMaxClassId treats a tie as exact float equality, so two classes must reach the very
        /// same sum to give -1.
        /// </summary>
        public override int Recognize(float[,] obj, float eps)
        {
            Dictionary<int, float> votes = GetClassProbabilities(obj, eps);
            return MachineLearningElements.GetMaxClassId(votes, failClassId: -1);
        }
    }
    
    /// <summary>
    /// Chooses k during Train as the odd value with the fewest leave-one-out errors on the training
    /// data itself.
    /// </summary>
    [Serializable]
    public class KnnLooClassifier : KnnClassifier
    {
        /// <summary>
        /// Tries k = 1, 3, 5 and so on, staying below the sample count, and keeps the lowest error
        /// count; the strict comparison keeps the smaller k on a tie. With 6 samples it tries 1, 3
        /// and 5; with one sample or none the loop is skipped and 1 is returned. Each trial
        /// classifies every sample against all the others.
        /// </summary>
        public int CalculateK(List<TrainingSample> data)
        {
            IList<int> clIds = MachineLearningElements.GetDifferentClassesIds(data.ToArray());
            int clCount = clIds.Count;
            int vecCount = data.Count;

            // Lowest misclassification count found so far
            int miscl = vecCount;
            int res = 1;
            List<int> errors = new List<int>();

            // Generally, kValue should be an odd number when the number of classes is 2.
            // Try all odd k values from 1 to npoints.
            for (int k = 1; k < vecCount; k += 2)
            {
                int currentError = GetErrorsCount(data, k, clCount);

                // Choose minimum error count
                if (currentError < miscl)
                {
                    miscl = currentError;
                    res = k;
                }

                errors.Add(currentError);
            }

            // Round the result to the nearest odd integer value if it is even 
            if (res % 2 == 0)
            {
                res++;

                if (res > vecCount)
                {
                    res -= 2;
                }
            }

            return res;
        }

        /// <summary>
        /// A tie makes GetWinningClassId return -1, which counts as an error for any sample whose
        /// class id is not -1.
        /// </summary>
        public int GetErrorsCount(List<TrainingSample> data, int curK, int clCount)
        {
            int objIdx = 0;
            int miscl = 0;

            // Go through all the objects and test them by leave-one-out cross validation
            foreach (TrainingSample sample in data)
            {
                int classId = RecognizeLeaveOneOut(data, objIdx, curK, clCount);
                if (classId != sample.ClassID) // If classification failed, increase error
                {
                    miscl++;
                }
                objIdx++;
            }

            return miscl;
        }

        /// <summary>
        /// Ranks neighbours the same way Recognize does but skips the sample at objIdx, so that
        /// sample is judged only by the others, using the caller's curK and clCount.
        /// </summary>
        public int RecognizeLeaveOneOut(List<TrainingSample> data, int objIdx, int curK, int clCount)
        {
            TrainingSample obj = data[objIdx];

            int dataSize = data.Count;

            // Container for distances of objects
            List<float> dists = new List<float>();
            // Container for corresponding class ids
            List<int> ids = new List<int>();

            // Init containers for at least one found object
            dists.Add(float.MaxValue);
            ids.Add(UNDEFINED_CLASS_ID);

            for (int ii = 0; ii < dataSize; ++ii)
            {
                if (ii != objIdx)
                {
                    float d = KnnClassifier.DistanceMeasure(data[ii].Data, obj.Data);

                    // Sort all entries and store the distances together with their class ids
                    for (int kk = 0; kk < dists.Count; ++kk)
                    {
                        if (dists[kk] > d)
                        {
                            dists.Insert(kk, d);
                            ids.Insert(kk, data[ii].ClassID);
                            break;
                        }
                    }
                }
            }

            return GetWinningClassId(dists, ids, curK, clCount);
        }

        /// <summary>
        /// Passes the largest id in clIds, sentinel included, as the class count: ids [2, 0, -1]
        /// give 2.
        /// </summary>
        public int GetWinningClassId(List<float> dists, List<int> clIds, int curK)
        {
            int clCount = VectorMath.Max(clIds.ToArray());
            return GetWinningClassId(dists, clIds, curK, clCount);
        }

        /// <summary>
        /// DistanceMeasure must be set before CalculateK runs, because the leave-one-out ranking
        /// reads it.
        /// </summary>
        public void Train(List<TrainingSample> data, DistanceMeasure2D distMeasure)
        {
            tData = data;
            KnnClassifier.DistanceMeasure = distMeasure;
            classCount = MachineLearningElements.CalculateClasses(data.ToArray());
            kValue = CalculateK(tData);
        }

        public override void Save(string filename)
        {
            IFormatter formatter = new BinaryFormatter();

            using (Stream stream = new FileStream(filename,
                                                  FileMode.Create,
                                                  FileAccess.Write,
                                                  FileShare.None))
            {
                formatter.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Works like the base Load, but the cast needs a file that holds a KnnLooClassifier, so a
        /// plain KnnClassifier file throws InvalidCastException. The stored k is reused rather than
        /// recalculated.
        /// </summary>
        public override void Load(string filename)
        {
            IFormatter formatter = new BinaryFormatter { Binder = new ClassifierBinder() };

            KnnLooClassifier h;
            using (Stream stream = new FileStream(filename,
                                                  FileMode.Open,
                                                  FileAccess.Read,
                                                  FileShare.None))
            {
                h = (KnnLooClassifier)formatter.Deserialize(stream);
            }

            this.kValue = h.kValue;
            this.tData = new List<TrainingSample>();

            if (h.tData != null)
            {
                foreach (TrainingSample si in h.tData)
                {
                    tData.Add(si);
                }
            }

            this.classCount = MachineLearningElements.CalculateClasses(tData.ToArray());
        }
    }
}
