/*
 * Runs both regression pipelines end to end through Form1's buttons and checks the result files
 * and the printed R2. It then tests the pipelines' public steps one at a time: ModelPerformance on
 * a three-sample example, and the fold split and train/test split on a ten-row set whose target is
 * ten times its feature. The end-to-end test points the working folder and the console at its own
 * temporary ones and restores both before any assertion runs. Rows builds the ten-row data, and
 * Column turns matrix columns into arrays so LINQ can compare them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace WindowsFormsApp1
{
    // One class, so that its tests never run at the same time: the jobs change the working folder
    // and the console, which are process-wide.
    public class JobTests
    {
        /// <summary>
        /// Reads the result CSVs back and stacks the train and test splits.
        /// </summary>
        private readonly mMatrix M = new mMatrix();

        [Theory]
        [InlineData("buttonPolynomial", "Sample_2021.csv", "PolynomialKernelRegressionModel")]
        [InlineData("buttonRBF", "Lanratro_2021.csv", "RBF_KernelRegressionModel")]
        public void ButtonRunsItsJobAndWritesTheResults(string button, string input, string model)
        {
            // A random temporary folder per run, so the two InlineData cases and earlier runs
            // never share files.
            string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(work, "D:"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, input), Path.Combine(work, "D:", input));
            string oldDir = Environment.CurrentDirectory;
            TextWriter oldOut = Console.Out;
            StringWriter report = new StringWriter();
            try
            {
                // Set inside the try, so the finally restores both settings even if the click
                // throws.
                Environment.CurrentDirectory = work;
                Console.SetOut(report);
                using (Form1 form = new Form1())
                {
                    // PerformClick raises Click only when the button can be selected, which needs
                    // a visible form, so Show must come first.
                    form.Show();
                    ((Button)form.Controls[button]).PerformClick();
                }
            }
            finally
            {
                Console.SetOut(oldOut);
                Environment.CurrentDirectory = oldDir;
            }

            string saved = Path.Combine(work, "D:", model);
            Assert.True(File.Exists(Path.Combine(saved, "TotalTrainingTimeMat.csv")));
            foreach (string phase in new[] { "Training", "Testing" })
            {
                foreach (string name in new[] { "Result_", "Result_with_PI", "Residual", "AbsoluteResidual", "REECurve" })
                {
                    // The message names the missing file when an assertion fails.
                    Assert.True(File.Exists(Path.Combine(saved, name + phase + "Phase.csv")), name + phase);
                }
            }

            // 100 sample rows give 20 test rows: actual value, then predicted value.
            double[,] result = M.ReadCsvFile(Path.Combine(saved, "Result_TestingPhase.csv"));
            Assert.Equal(20, result.GetLength(0));
            Assert.Equal(2, result.GetLength(1));
            double[] actual = Column(result, 0);
            double[] predicted = Column(result, 1);
            // R2 is 1 - SSres/SStot, recomputed here from the written actual and predicted
            // columns.
            double ssRes = actual.Zip(predicted, (t, y) => (t - y) * (t - y)).Sum();
            double ssTot = actual.Sum(t => (t - actual.Average()) * (t - actual.Average()));
            double r2 = 1 - ssRes / ssTot;
            Assert.True(r2 > 0.8, "R2 = " + r2);

            // The R2 the job prints for the testing phase is the one of the values it wrote.
            string testing = report.ToString().Substring(report.ToString().IndexOf("Testing Phase:"));
            // The search starts at "Testing Phase:", so the training R2 printed earlier is
            // skipped. The match takes the token after "R2 = " up to the whitespace before ". ",
            // parsed with invariant culture.
            double reported = double.Parse(Regex.Match(testing, @"R2 = (\S+)\. ").Groups[1].Value, CultureInfo.InvariantCulture);
            // Both values are rounded to 9 decimals before comparing, which allows for digits lost
            // in the printed text.
            Assert.Equal(r2, reported, 9);
            // Reached only when every assertion passes, so a failing run leaves its folder for
            // inspection.
            Directory.Delete(work, true);
        }

        [Theory]
        [InlineData("Polynomial")]
        [InlineData("RBF")]
        public void ModelPerformanceScoresActualAgainstPredicted(string pipeline)
        {
            // The residuals between actual and predicted are -1, 0 and 2, so the squared sum is 5,
            // and the actual mean of 7/3 gives SStot = (16 + 1 + 25) / 9 = 14/3.
            double[,] actual = { { 1 }, { 2 }, { 4 } };
            double[,] predicted = { { 2 }, { 2 }, { 2 } };
            // ModelPerformance writes its REC curve into this folder, and the test reads it back.
            string saved = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            double[,] perf = pipeline == "Polynomial"
                ? new PolynomialKernelRegression().ModelPerformance(actual, predicted, "Testing", saved)
                : new RadialBasisFunctKernelRegression().ModelPerformance(actual, predicted, "Testing", saved);

            Assert.Equal(Math.Sqrt(5.0 / 3), perf[0, 0], 12); // RMSE.
            Assert.Equal(50, perf[1, 0], 12); // MAPE: (1/1 + 0/2 + 2/4) / 3, in percent.
            Assert.Equal(-1.0 / 14, perf[2, 0], 12); // R2: 1 - 5 / (14/3), around the actual values' mean.
            Assert.Equal(2.0 / 3, perf[3, 0], 12); // REC area (25 + 41.67) over the largest error 100.
            Assert.Equal(100.0 / 3, perf[5, 0], 12); // One positive residual of three.

            // REC curve: percentage errors ascending, above the share of samples at or below each.
            double[,] rec = M.ReadCsvFile(Path.Combine(saved, "REECurveTestingPhase.csv"));
            Assert.Equal(new double[,] { { 0, 50, 100 }, { 1.0 / 3, 2.0 / 3, 1 } }, rec);
            Directory.Delete(saved, true);
        }

        [Theory]
        [InlineData("Polynomial")]
        [InlineData("RBF")]
        public void CrossFoldSeparationHoldsOutEveryRowOnce(string pipeline)
        {
            // The call fills these through ref, with one entry per fold.
            List<double[,]> Xtr = new List<double[,]>(), Ttr = new List<double[,]>();
            List<double[,]> Xte = new List<double[,]>(), Tte = new List<double[,]>();
            if (pipeline == "Polynomial")
            {
                new PolynomialKernelRegression().CrossFoldSeparation_Reg(ref Xtr, ref Ttr, ref Xte, ref Tte, Rows(10), 5);
            }
            else
            {
                new RadialBasisFunctKernelRegression().CrossFoldSeparation_Reg(ref Xtr, ref Ttr, ref Xte, ref Tte, Rows(10), 5);
            }

            List<double> heldOut = new List<double>();
            // With 10 rows and 5 folds, each fold holds out some rows and trains on the rest.
            for (int k = 0; k < 5; k++)
            {
                double[] te = Column(Xte[k], 0);
                double[] tr = Column(Xtr[k], 0);
                heldOut.AddRange(te);
                // The training rows must be exactly the rows not held out. Sorting tr makes the
                // check independent of the shuffle order.
                Assert.Equal(Column(Rows(10), 0).Except(te), tr.OrderBy(v => v));
                // Each target must still be ten times its feature, which proves features and
                // targets were split as whole rows.
                Assert.Equal(te.Select(v => 10 * v), Column(Tte[k], 0));
                Assert.Equal(tr.Select(v => 10 * v), Column(Ttr[k], 0));
            }
            // The held-out folds together, sorted, must equal 0 to 9, so no row is missing or held
            // out twice.
            Assert.Equal(Column(Rows(10), 0), heldOut.OrderBy(v => v));
        }

        [Theory]
        [InlineData("Polynomial")]
        [InlineData("RBF")]
        public void RandomSamplingPutsEveryRowInTrainOrTestOnce(string pipeline)
        {
            double[,] train = new double[8, 2];
            double[,] test = new double[2, 2];
            if (pipeline == "Polynomial")
            {
                // 8 training rows and 2 test rows are drawn from 10 rows, into the preallocated
                // matrices passed by ref.
                new PolynomialKernelRegression().RandomSamplingTrTeData(Rows(10), 8, 2, ref train, ref test);
            }
            else
            {
                new RadialBasisFunctKernelRegression().RandomSamplingTrTeData(Rows(10), 8, 2, ref train, ref test);
            }

            double[,] both = M.Append_Two_Matrix_Yaxis(train, test);
            // Stacked and sorted, train and test must give back every original row exactly once.
            Assert.Equal(Column(Rows(10), 0), Column(both, 0).OrderBy(v => v));
            // Features must stay paired with their targets across the split.
            Assert.Equal(Column(both, 0).Select(v => 10 * v), Column(both, 1));
        }

        // Rows [i, 10 i], i = 0, ..., n - 1: a feature and its target.
        private static double[,] Rows(int n)
        {
            double[,] data = new double[n, 2];
            for (int i = 0; i < n; i++)
            {
                data[i, 0] = i;
                data[i, 1] = 10 * i;
            }
            return data;
        }

        /// <summary>
        /// Copies one column into an array so xUnit and LINQ can compare sequences.
        /// </summary>
        private static double[] Column(double[,] m, int col)
        {
            return Enumerable.Range(0, m.GetLength(0)).Select(i => m[i, col]).ToArray();
        }
    }
}
