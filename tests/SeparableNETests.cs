/*
 * Tests that drive the SeparableNE MainForm through reflection without showing it. LoadedForm
 * fills the form's private data lists and data file box as loading would, skipping the file
 * dialog. One test runs the private TrainBtn_Click handler in a new temporary working directory
 * and checks the log, network and result files and the result boxes. The other builds net1 with
 * the private static CreateNetwork1, stores it in the form and checks FitnessFunctionAnnTrain for
 * all-zero weights.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IxviDor.Molecules;
using IxviDor.Molecules.MachineLearning;
using SeparableNE;
using Xunit;

namespace Tests
{
    public class SeparableNETests
    {
        static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "clusters.dt");

        static T Field<T>(MainForm form, string name)
        {
            // Reads a private instance field by name; a name the form lacks makes GetField return
            // null, and the call then throws NullReferenceException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// The form as Load... leaves it, without the dialog.
        /// </summary>
        static MainForm LoadedForm()
        {
            MainForm form = new MainForm();
            List<TrainingSample> train, valid, test;
            MachineLearningElements.LoadProben1Data(DataFile, out train, out valid, out test);
            foreach (var f in new[] { Tuple.Create("trainData", train), Tuple.Create("validData", valid), Tuple.Create("testData", test) })
            {
                // The tuple names must match MainForm's private field names exactly.
                typeof(MainForm).GetField(f.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, f.Item2);
            }
            Field<TextBox>(form, "dataFileBox").Text = DataFile;
            return form;
        }

        [Fact]
        public void TrainRunsTenEvolutionsThenNet2AndShowsTheLastRun()
        {
            // A fresh directory named by a new Guid means the file checks below can only pass on
            // files written by this run.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // The working directory is process-wide, and the handler's files and the relative
            // paths below both resolve against it.
            Environment.CurrentDirectory = dir;
            MainForm form = LoadedForm();

            // The handler gets null for both sender and event arguments.
            typeof(MainForm).GetMethod("TrainBtn_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

            string log = File.ReadAllText("ne.log");
            // The log must reach the tenth evolution run and the results of the second network.
            Assert.Contains("NE run #10", log);
            Assert.Contains("Neural network #2 training results.", log);
            Assert.True(File.Exists("net1.nn"));
            Assert.NotEmpty(Directory.GetFiles(dir, "results_*.log"));
            string[] results = Field<TextBox>(form, "ResBox").Lines;
            // The first result line names run 1, and the second begins with "10:" and a tab.
            Assert.Equal("Run #:\t1", results[0]);
            Assert.StartsWith("10:\t", results[1]);
            Assert.Contains(results, line => line.StartsWith("Mean:"));
            float errorRate = float.Parse(Field<TextBox>(form, "ErsBox").Text);
            float accuracy = float.Parse(Field<TextBox>(form, "AccuracyBox").Text);
            // Error rate and accuracy, both in percent, must add up to 100 to three decimal
            // places.
            Assert.Equal(100f, errorRate + accuracy, 3);
        }

        [Fact]
        public void FitnessFunctionAnnTrainAveragesTheThreeErrors()
        {
            MainForm form = LoadedForm();
            var create = typeof(MainForm).GetMethod("CreateNetwork1", BindingFlags.NonPublic | BindingFlags.Static);
            LayeredNeuralNetwork net1 = (LayeredNeuralNetwork)create.Invoke(null, new object[] { 4, 4 });
            // The network goes into the private net1 field before the fitness call.
            typeof(MainForm).GetField("net1", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, net1);

            // With zero weights net1's outputs are the same for every sample, so net2 can do no
            // better than 1/3 on each output of the three balanced classes: a squared error of 2/9.
            float err = form.FitnessFunctionAnnTrain(new float[net1.GetTotalConnectionsNumber()]);

            // The range around 2/9 ≈ 0.222 allows net2's training to stop a little short of that
            // bound.
            Assert.InRange(err, 0.2f, 0.25f);
        }
    }
}
