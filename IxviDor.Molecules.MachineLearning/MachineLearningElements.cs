/*
 * Shared helpers for the classifiers: picking the single top class from a vote or probability
 * table, building, finding, summing and averaging VectorProb entries, counting class ids, and
 * reading a data file into training, validation and test samples. Both GetMaxClassId overloads
 * return the caller's fail id for an empty table or a shared maximum. Each sample read from the
 * data file holds one row of inputs, one row of outputs, and as its class id the index of the
 * first output equal to 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using IxviDor.Atomics;

namespace IxviDor.Molecules.MachineLearning
{
    public class MachineLearningElements
    {
        /// <summary>
        /// Copies values and keys into parallel arrays, which line up because a Dictionary
        /// enumerates Keys and Values in the same order. Example: {0: 3, 2: 4} gives 2, while {0:
        /// 3, 2: 3, 5: 1} has two keys at 3 and gives failClassId.
        /// </summary>
        public static int GetMaxClassId(Dictionary<int, int> votes, int failClassId)
        {
            if (votes.Count == 0)
            {
                return failClassId;
            }

            // Get a copy of votes
            int[] vs = new int[votes.Count];
            int[] keys = new int[votes.Count];
            votes.Values.CopyTo(vs, 0);
            votes.Keys.CopyTo(keys, 0);

            // Find max
            int winnerVotes = VectorMath.Max(vs);

            // Search all frequencies
            int numWinnerVotes = VectorMath.Calculate(vs, winnerVotes);
            if (numWinnerVotes == 1) // We have a clear winner
            {
                int j = VectorMath.FirstIndexOf(vs, winnerVotes);
                return keys[j];
            }
            else
            {
                return failClassId;
            }
        }

        /// <summary>
        /// Works like the integer version but on float sums. A tie needs exactly equal floats, so
        /// 0.5f and 0.50001f do not tie.
        /// </summary>
        public static int GetMaxClassId(Dictionary<int, float> probs, int failClassId)
        {
            if (probs.Count == 0)
            {
                return failClassId;
            }
            
            // Get a copy of votes
            float[] vs = new float[probs.Count];
            int[] keys = new int[probs.Count];
            probs.Values.CopyTo(vs, 0);
            probs.Keys.CopyTo(keys, 0);

            // Find max
            float winnerProb = VectorMath.Max(vs);
            
            // Search all frequencies
            int numWinnerProbs = VectorMath.Calculate(vs, winnerProb);
            if (numWinnerProbs == 1) // We have a clear winner
            {
                int j = VectorMath.FirstIndexOf(vs, winnerProb);
                return keys[j];
            }
            else
            {
                return failClassId;
            }
        }

        /// <summary>
        /// Returns the entries whose distance to v is strictly below eps, in list order; the
        /// returned struct copies share their dictionaries with the stored entries.
        /// </summary>
        public static List<VectorProb> GetSimilarVectorProbEntries(List<VectorProb> data, float[] v, DistanceMeasure1D dist, float eps)
        {
            if (data.Count == 0)
            {
                return new List<VectorProb>();
            }

            List<VectorProb> resultList = new List<VectorProb>();

            // Test the training data for similar enough vector according threshold epsilon.
            // Take all similar vector(s) as maximum i.e. by L1 distance.
            foreach (VectorProb vp in data)
            {
                if (dist(vp.vector, v) < eps)
                    resultList.Add(vp);
            }
            
            return resultList;
        }

        /// <summary>
        /// Wraps each row of each sample as its own entry with count 1 for the sample's class,
        /// without merging: a sample of 3 rows gives 3 entries. The row arrays from
        /// MatrixMath.ConvertToRowsList become the entries' vectors.
        /// </summary>
        public static List<VectorProb> ConvertToVectorProbs(List<TrainingSample> data)
        {
            if (data.Count == 0)
            {
                return new List<VectorProb>();
            }

            List<VectorProb> resultList = new List<VectorProb>();

            // Now generate hyper cube for each row in the matrix (V) and category classId
            foreach (TrainingSample ts in data)
            {
                List<float[]> rows = MatrixMath.ConvertToRowsList(ts.Data);

                foreach (float[] srow in rows)
                {
                    // Add vector
                    VectorProb vp = new VectorProb();
                    vp.Init(srow);
                    vp.counts.Add(ts.ClassID, 1);
                    resultList.Add(vp);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Number of distinct class ids; an empty array gives 0.
        /// </summary>
        public static int CalculateClasses(TrainingSample[] data)
        {
            return GetDifferentClassesIds(data).Count;
        }

        /// <summary>
        /// Keeps ids in first-seen order without repeats: [2, 0, 2, 1] gives [2, 0, 1].
        /// List.Contains makes this quadratic in the sample count.
        /// </summary>
        public static IList<int> GetDifferentClassesIds(TrainingSample[] data)
        {
            List<int> resultList = new List<int>();

            foreach (TrainingSample sample in data)
            {
                if (!resultList.Contains(sample.ClassID))
                {
                    resultList.Add(sample.ClassID);
                }
            }

            return resultList;
        }

        /// <summary>
        /// The first inputsNumber values go to a 1 x inputsNumber Data matrix and the next
        /// outputsNumber to a 1 x outputsNumber Response, so v needs at least inputsNumber +
        /// outputsNumber values; any beyond those are ignored. ClassID is the index of the first
        /// response value equal to 1.0: v = [0.5, 0.2, 0, 1, 0] with 2 inputs and 3 outputs gives
        /// Data [0.5, 0.2], Response [0, 1, 0] and class 1.
        /// </summary>
        public static TrainingSample CreateTrainingSample(float[] v, int inputsNumber, int outputsNumber)
        {
            TrainingSample sample = new TrainingSample();
            sample.Data = new float[1, inputsNumber];
            sample.Response = new float[1, outputsNumber];

            int j = 0;
            for (int ii = 0; ii < inputsNumber; ++ii)
            {
                sample.Data[0, ii] = v[j++];
            }
            for (int ii = 0; ii < outputsNumber; ++ii)
            {
                sample.Response[0, ii] = v[j++];
            }

            float[] response = sample.Response.GetRow(0);
            sample.ClassID = VectorMath.FirstIndexOf(response, 1.0f);

            return sample;
        }

        /// <summary>
        /// Adds the vectors element by element, and the counts and probs key by key, into newly
        /// created containers. The result vector takes its length from the first entry, so all
        /// vectors should have that length. An empty list gives default(VectorProb), which IsEmpty
        /// reports as empty.
        /// </summary>
        public static VectorProb Sum(List<VectorProb> vps)
        {
            if (vps.Count == 0) return new VectorProb();

            // Sum all vector probs and store in avp
            float[] vSum = new float[vps[0].vector.Length];
            Dictionary<int, int> counts = new Dictionary<int, int>();
            Dictionary<int, float> probs = new Dictionary<int, float>();

            foreach (VectorProb vp in vps)
            {
                VectorMath.Accumulate(ref vSum, vp.vector);
                StructMath.Accumulate(ref counts, vp.counts);
                StructMath.Accumulate(ref probs, vp.probs);
            }

            VectorProb avp = new VectorProb();
            avp.counts = counts;
            avp.probs = probs;

            avp.vector = vSum;

            return avp;
        }

        /// <summary>
        /// Scales the vector, counts and probs from Sum by 1 / count: vectors [0, 2] and [2, 4]
        /// average to [1, 3].
        /// </summary>
        public static VectorProb Average(List<VectorProb> vps)
        {
            // Average all vector probs and store in avp
            VectorProb avp = Sum(vps);

            float avgRatio = 1 / (float)vps.Count;

            // Average counts
            avp.counts = avp.counts.MulValues(avgRatio);
            avp.probs = avp.probs.MulValues(avgRatio);
            VectorMath.Mul(ref avp.vector, avgRatio);

            return avp;
        }

        /// <summary>
        /// Totals each class's counts over all entries: counts {0: 2} and {0: 1, 1: 3} give {0: 3,
        /// 1: 3}. RecalculatePosteriors divides by these totals, and ProbabilisticClassifier.Load
        /// counts their keys as classes.
        /// </summary>
        public static Dictionary<int, int> SumCounts(List<VectorProb> vps)
        {
            if (vps.Count == 0)
                return new Dictionary<int,int>();

            // Sum counts of all vector probs
            Dictionary<int, int> counts = new Dictionary<int, int>();

            foreach (VectorProb vp in vps)
            {
                StructMath.Accumulate(ref counts, vp.counts);
            }

            return counts;
        }

        /// <summary>
        /// This method loads data files of Proben 1 repository
        /// </summary>
        /// <param name="filename">proben data filename</param>
        /// <param name="trainData">list containing training sample data</param>
        /// <param name="validData">list containing validation sample data</param>
        /// <param name="testData">list containing testing sample data</param>
        public static void LoadProben1Data(string filename, out List<TrainingSample> trainData, out List<TrainingSample> validData, out List<TrainingSample> testData)
        {
            // The header is seven name=value lines. The first two values are added into the input
            // count and the next two into the output count; then come the training, validation and
            // test sample counts. Exactly that many data lines follow, in that order, in the same
            // file.
            int inputs = 0;
            int outputs = 0;

            // Switch temporarily Culture Info for correct data format to float values
            CultureInfo currentCultureInfo = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            // The invariant culture reads '.' as the decimal point whatever the user's locale. The
            // clone saved above is put back in finally, even when parsing throws.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            
            try
            {
                using (StreamReader sr = new StreamReader(filename))
                {
                    // Parsing headers of file
                    string line = sr.ReadLine();
                    // Only the text after the first '=' is parsed; a line without '=' gives index
                    // 0, so the whole line is parsed.
                    int index = line.IndexOf('=') + 1;
                    inputs += int.Parse(line.Substring(index));
                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    inputs += int.Parse(line.Substring(index));

                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    outputs += int.Parse(line.Substring(index));
                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    outputs += int.Parse(line.Substring(index));

                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    int trainCount = int.Parse(line.Substring(index));
                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    int validCount = int.Parse(line.Substring(index));
                    line = sr.ReadLine();
                    index = line.IndexOf('=') + 1;
                    int testCount = int.Parse(line.Substring(index));

                    // Loading the training data file
                    trainData = new List<TrainingSample>();
                    int count = trainCount;
                    // Each data line is split on space, tab and newline before
                    // VectorMath.CreateFromStringsArray turns the fields into values. A file with
                    // fewer lines than the header promises makes ReadLine return null, and the
                    // Split call then throws.
                    char[] splitters = new char[] { ' ', '\t', '\n' };
                    for (int ii = 0; ii < count; ++ii)
                    {
                        line = sr.ReadLine();
                        string[] fields = line.Split(splitters);
                        float[] vector = VectorMath.CreateFromStringsArray(fields);
                        trainData.Add(CreateTrainingSample(vector, inputs, outputs));
                    }

                    // Loading the validation data file
                    validData = new List<TrainingSample>();
                    count = validCount;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        line = sr.ReadLine();
                        string[] fields = line.Split(splitters);
                        float[] vector = VectorMath.CreateFromStringsArray(fields);
                        validData.Add(CreateTrainingSample(vector, inputs, outputs));
                    }

                    // Loading the testing data file
                    testData = new List<TrainingSample>();
                    count = testCount;
                    for (int ii = 0; ii < count; ++ii)
                    {
                        line = sr.ReadLine();
                        string[] fields = line.Split(splitters);
                        float[] vector = VectorMath.CreateFromStringsArray(fields);
                        testData.Add(CreateTrainingSample(vector, inputs, outputs));
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = currentCultureInfo;
            }
        }
    } // MachineLearningElements class
}
