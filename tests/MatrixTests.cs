/*
 * Checks the mMatrix helpers against small cases computed by hand: the left pseudo-inverse,
 * Linspace cut points, permutations, z-score normalization and remapping, and writing and reading
 * a CSV.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace WindowsFormsApp1
{
    public class MatrixTests
    {
        private readonly mMatrix M = new mMatrix();

        [Fact]
        public void PseudoInverseIsTheLeftInverse()
        {
            // The columns are independent, so AᵀA is invertible.
            double[,] A = { { 1, 0 }, { 0, 1 }, { 1, 1 } };
            double[,] pinv = M.PseudoInverse_IndependentColumns(A);
            // (AᵀA)⁻¹Aᵀ = [[2, 1], [1, 2]]⁻¹Aᵀ = 1/3 [[2, -1, 1], [-1, 2, 1]].
            double[,] expected = { { 2.0 / 3, -1.0 / 3, 1.0 / 3 }, { -1.0 / 3, 2.0 / 3, 1.0 / 3 } };
            // pinv·A must be the 2×2 identity.
            double[,] identity = M.MultiplyMatrix(pinv, A);
            for (int row = 0; row < 2; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    Assert.Equal(expected[row, col], pinv[row, col], 12);
                }
                for (int col = 0; col < 2; col++)
                {
                    Assert.Equal(row == col ? 1 : 0, identity[row, col], 12);
                }
            }
        }

        [Fact]
        public void LinspaceGivesCutPointsWithBothEnds()
        {
            // Integer division truncates: 10·1/4 = 2.5 gives 2, and 10·3/4 = 7.5 gives 7.
            Assert.Equal(new[] { 0, 2, 5, 7, 10 }, M.Linspace(0, 10, 4));
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, M.Linspace(0, 4, 4));
        }

        [Fact]
        public void RandPermV2RepeatsItselfAndBothArePermutations()
        {
            // The fixed seed repeats the order. RandPerm's order changes, so it is only checked to
            // be a permutation.
            Assert.Equal(M.RandPermV2(50), M.RandPermV2(50));
            Assert.Equal(Enumerable.Range(0, 50), M.RandPermV2(50).OrderBy(i => i));
            Assert.Equal(Enumerable.Range(0, 50), M.RandPerm(50).OrderBy(i => i));
        }

        [Fact]
        public void ZScoreThenRemapGivesTheTargetBack()
        {
            double[,] raw = { { 1, 2 }, { 2, 4 }, { 3, 6 } };
            double[,] z = M.ZScoreNormalization(raw);
            // Column 0 has mean 2 and sample standard deviation 1, and column 1 has mean 4 and
            // standard deviation 2, so both give exactly -1, 0 and 1.
            Assert.Equal(new double[,] { { -1, -1 }, { 0, 0 }, { 1, 1 } }, z);
            double[,] back = M.ZScoreRemapping(M.ExtractMatrixColumn(z, 1),
                M.MeanMatrixColumn(raw)[0, 1], M.StdMatrixColumn(raw)[0, 1]);
            Assert.Equal(new double[,] { { 2 }, { 4 }, { 6 } }, back);
        }

        [Fact]
        public void CsvWrittenThenReadGivesTheMatrixBack()
        {
            // 0.1 and 3e-7 test that the "R" format writes enough digits for an exact round trip.
            double[,] m = { { 1.5, -2 }, { 0.1, 3e-7 } };
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            M.WriteMatrixToCsvFile(m, path);
            Assert.Equal(m, M.ReadCsvFile(path));
            File.Delete(path);
        }
    }
}
