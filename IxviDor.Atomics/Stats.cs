using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace IxviDor.Atomics
{
    /// <summary>
    /// Mean, standard deviation, minimum and maximum of a set of values.
    /// </summary>
    [Serializable]
    public class Stats
    {
        public float Mean { get; private set; }
        public float StandardDeviation { get; private set; }
        public float Min { get; private set; }
        public float Max { get; private set; }

        public Stats(float[] values)
        {
            Mean = values.Average();
            StandardDeviation = (float)Math.Sqrt(values.Average(x => (x - Mean) * (x - Mean)));
            Min = values.Min();
            Max = values.Max();
        }

        public string GetStatsString()
        {
            return String.Format("Mean:\t{0}\tStdDev:\t{1}\tMin:\t{2}\tMax:\t{3}", Mean, StandardDeviation, Min, Max);
        }
    }

    public static class FileIO
    {
        public static void Serialize(string filename, object obj)
        {
            IFormatter formatter = new BinaryFormatter();

            using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                formatter.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// Writes a numbered line (number, mean, standard deviation, min, max) per Stats,
        /// below a line naming the columns when header is true.
        /// </summary>
        public static void WriteStatsNumerate(StreamWriter w, List<Stats> stats, bool header)
        {
            if (header)
            {
                w.WriteLine("#\tMean\tStdDev\tMin\tMax");
            }
            for (int ii = 0; ii < stats.Count; ++ii)
            {
                w.WriteLine(String.Format("{0}\t{1}\t{2}\t{3}\t{4}", ii + 1, stats[ii].Mean, stats[ii].StandardDeviation, stats[ii].Min, stats[ii].Max));
            }
        }
    }
}
