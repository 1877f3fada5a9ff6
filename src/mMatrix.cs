using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Matrix helpers shared by the regression pipelines. A matrix is a double[,], a row is 1×n
    /// and a column is n×1.
    /// </summary>
    class mMatrix
    {
        // Read a .csv file of numbers, one matrix row per line.
        public double[,] ReadCsvFile(string path)
        {
            List<string> lines = new List<string>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length > 0)
                {
                    lines.Add(line);
                }
            }

            int Nd = lines.Count;
            int Nc = lines[0].Split(',').Length;
            double[,] data = new double[Nd, Nc];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                string[] values = lines[cnt].Split(',');
                for (int cntInner = 0; cntInner < Nc; cntInner++)
                {
                    data[cnt, cntInner] = double.Parse(values[cntInner], CultureInfo.InvariantCulture);
                }
            }
            return data;
        } // End method.

        // Create a folder if it does not exist yet.
        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
        } // End method.

        // Write a matrix to a .csv file, one line per row. An existing file is overwritten.
        public void WriteMatrixToCsvFile(double[,] m, string path)
        {
            string[] lines = new string[m.GetLength(0)];
            for (int cnt = 0; cnt < m.GetLength(0); cnt++)
            {
                string[] values = new string[m.GetLength(1)];
                for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
                {
                    values[cntInner] = m[cnt, cntInner].ToString("R", CultureInfo.InvariantCulture);
                }
                lines[cnt] = string.Join(",", values);
            }
            File.WriteAllLines(path, lines);
        } // End method.

        // Mean of each column, as a 1×cols row.
        public double[,] MeanMatrixColumn(double[,] m)
        {
            int Nd = m.GetLength(0);
            double[,] mean = new double[1, m.GetLength(1)];
            for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
            {
                for (int cnt = 0; cnt < Nd; cnt++)
                {
                    mean[0, cntInner] += m[cnt, cntInner];
                }
                mean[0, cntInner] /= Nd;
            }
            return mean;
        } // End method.

        // Sample standard deviation (divided by N - 1) of each column, as a 1×cols row.
        public double[,] StdMatrixColumn(double[,] m)
        {
            int Nd = m.GetLength(0);
            double[,] mean = MeanMatrixColumn(m);
            double[,] std = new double[1, m.GetLength(1)];
            for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
            {
                for (int cnt = 0; cnt < Nd; cnt++)
                {
                    std[0, cntInner] += Math.Pow(m[cnt, cntInner] - mean[0, cntInner], 2);
                }
                std[0, cntInner] = Math.Sqrt(std[0, cntInner] / (Nd - 1));
            }
            return std;
        } // End method.

        // Every column, the target included, gets zero mean and unit standard deviation.
        public double[,] ZScoreNormalization(double[,] m)
        {
            double[,] mean = MeanMatrixColumn(m);
            double[,] std = StdMatrixColumn(m);
            double[,] z = new double[m.GetLength(0), m.GetLength(1)];
            for (int cnt = 0; cnt < m.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
                {
                    z[cnt, cntInner] = (m[cnt, cntInner] - mean[0, cntInner]) / std[0, cntInner];
                }
            }
            return z;
        } // End method.

        // Map z-scores back to the original scale: value * std + mean.
        public double[,] ZScoreRemapping(double[,] m, double mean, double std)
        {
            double[,] ori = new double[m.GetLength(0), m.GetLength(1)];
            for (int cnt = 0; cnt < m.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
                {
                    ori[cnt, cntInner] = m[cnt, cntInner] * std + mean;
                }
            }
            return ori;
        } // End method.

        public double[,] ExtractMatrixRow(double[,] m, int row)
        {
            double[,] rowMat = new double[1, m.GetLength(1)];
            for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
            {
                rowMat[0, cntInner] = m[row, cntInner];
            }
            return rowMat;
        } // End method.

        public double[,] ExtractMatrixColumn(double[,] m, int col)
        {
            return ExtractMultipleColumns(m, new int[] { col });
        } // End method.

        // The listed columns, in the order of 'cols'.
        public double[,] ExtractMultipleColumns(double[,] m, int[] cols)
        {
            double[,] colMat = new double[m.GetLength(0), cols.Length];
            for (int cnt = 0; cnt < m.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < cols.Length; cntInner++)
                {
                    colMat[cnt, cntInner] = m[cnt, cols[cntInner]];
                }
            }
            return colMat;
        } // End method.

        public double[,] RemoveLastColumn(double[,] m)
        {
            return ExtractMultipleColumns(m, OrderList(m.GetLength(1) - 1));
        } // End method.

        public double[,] RemoveFirstRow(double[,] m)
        {
            double[,] rest = new double[m.GetLength(0) - 1, m.GetLength(1)];
            for (int cnt = 1; cnt < m.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
                {
                    rest[cnt - 1, cntInner] = m[cnt, cntInner];
                }
            }
            return rest;
        } // End method.

        // 0, 1, ..., n - 1.
        public int[] OrderList(int n)
        {
            int[] order = new int[n];
            for (int cnt = 0; cnt < n; cnt++)
            {
                order[cnt] = cnt;
            }
            return order;
        } // End method.

        // n + 1 evenly spaced whole numbers from start to end, both included.
        // For example: Linspace(0, 10, 4) gives [0, 2, 5, 7, 10].
        public List<int> Linspace(int start, int end, int n)
        {
            List<int> points = new List<int>();
            for (int cnt = 0; cnt <= n; cnt++)
            {
                points.Add(start + (end - start) * cnt / n);
            }
            return points;
        } // End method.

        // A random permutation of 0, 1, ..., n - 1, new on every call.
        public int[] RandPerm(int n)
        {
            return Shuffle(OrderList(n), new Random());
        } // End method.

        // A permutation of 0, 1, ..., n - 1 that is the same on every call.
        public int[] RandPermV2(int n)
        {
            return Shuffle(OrderList(n), new Random(2021));
        } // End method.

        // Fisher-Yates shuffle.
        private int[] Shuffle(int[] order, Random rand)
        {
            for (int cnt = order.Length - 1; cnt > 0; cnt--)
            {
                int swap = rand.Next(cnt + 1);
                int temp = order[cnt];
                order[cnt] = order[swap];
                order[swap] = temp;
            }
            return order;
        } // End method.

        // Stack the listed rows into one matrix.
        public double[,] ConvertListToMatrix(List<double[,]> rows)
        {
            double[,] m = new double[rows.Count, rows[0].GetLength(1)];
            for (int cnt = 0; cnt < rows.Count; cnt++)
            {
                for (int cntInner = 0; cntInner < m.GetLength(1); cntInner++)
                {
                    m[cnt, cntInner] = rows[cnt][0, cntInner];
                }
            }
            return m;
        } // End method.

        // A and B side by side.
        public double[,] Append_Two_Matrix_Xaxis(double[,] A, double[,] B)
        {
            return TransposeMatrix(Append_Two_Matrix_Yaxis(TransposeMatrix(A), TransposeMatrix(B)));
        } // End method.

        // A above B.
        public double[,] Append_Two_Matrix_Yaxis(double[,] A, double[,] B)
        {
            int NrA = A.GetLength(0);
            double[,] AB = new double[NrA + B.GetLength(0), A.GetLength(1)];
            for (int cntInner = 0; cntInner < A.GetLength(1); cntInner++)
            {
                for (int cnt = 0; cnt < NrA; cnt++)
                {
                    AB[cnt, cntInner] = A[cnt, cntInner];
                }
                for (int cnt = 0; cnt < B.GetLength(0); cnt++)
                {
                    AB[NrA + cnt, cntInner] = B[cnt, cntInner];
                }
            }
            return AB;
        } // End method.

        public double[,] TransposeMatrix(double[,] A)
        {
            double[,] AT = new double[A.GetLength(1), A.GetLength(0)];
            for (int cnt = 0; cnt < A.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < A.GetLength(1); cntInner++)
                {
                    AT[cntInner, cnt] = A[cnt, cntInner];
                }
            }
            return AT;
        } // End method.

        // A·B.
        public double[,] MultiplyMatrix(double[,] A, double[,] B)
        {
            double[,] AB = new double[A.GetLength(0), B.GetLength(1)];
            for (int cnt = 0; cnt < A.GetLength(0); cnt++)
            {
                for (int cntK = 0; cntK < A.GetLength(1); cntK++)
                {
                    for (int cntInner = 0; cntInner < B.GetLength(1); cntInner++)
                    {
                        AB[cnt, cntInner] += A[cnt, cntK] * B[cntK, cntInner];
                    }
                }
            }
            return AB;
        } // End method.

        public double[,] Add2Matrix(double[,] A, double[,] B)
        {
            double[,] C = new double[A.GetLength(0), A.GetLength(1)];
            for (int cnt = 0; cnt < A.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < A.GetLength(1); cntInner++)
                {
                    C[cnt, cntInner] = A[cnt, cntInner] + B[cnt, cntInner];
                }
            }
            return C;
        } // End method.

        // A - B.
        public double[,] Substract2Matrix(double[,] A, double[,] B)
        {
            double[,] C = new double[A.GetLength(0), A.GetLength(1)];
            for (int cnt = 0; cnt < A.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < A.GetLength(1); cntInner++)
                {
                    C[cnt, cntInner] = A[cnt, cntInner] - B[cnt, cntInner];
                }
            }
            return C;
        } // End method.

        public double[,] AbsMatrix(double[,] A)
        {
            double[,] C = new double[A.GetLength(0), A.GetLength(1)];
            for (int cnt = 0; cnt < A.GetLength(0); cnt++)
            {
                for (int cntInner = 0; cntInner < A.GetLength(1); cntInner++)
                {
                    C[cnt, cntInner] = Math.Abs(A[cnt, cntInner]);
                }
            }
            return C;
        } // End method.

        // n×n matrix with 'value' on the diagonal.
        public double[,] CreateDiagonalMatrix(double value, int n)
        {
            double[,] diag = new double[n, n];
            for (int cnt = 0; cnt < n; cnt++)
            {
                diag[cnt, cnt] = value;
            }
            return diag;
        } // End method.

        // Left pseudo-inverse (AᵀA)⁻¹Aᵀ of a matrix with independent columns. The inverse of AᵀA
        // is found by Gauss-Jordan elimination with partial pivoting.
        public double[,] PseudoInverse_IndependentColumns(double[,] A)
        {
            double[,] AT = TransposeMatrix(A);
            double[,] ATA = MultiplyMatrix(AT, A);
            int n = ATA.GetLength(0);
            double[,] inv = CreateDiagonalMatrix(1, n);

            for (int col = 0; col < n; col++)
            {
                // Partial pivoting: bring the row with the largest entry in this column up.
                int pivot = col;
                for (int cnt = col + 1; cnt < n; cnt++)
                {
                    if (Math.Abs(ATA[cnt, col]) > Math.Abs(ATA[pivot, col]))
                    {
                        pivot = cnt;
                    }
                }
                for (int cntInner = 0; cntInner < n; cntInner++)
                {
                    double temp = ATA[col, cntInner];
                    ATA[col, cntInner] = ATA[pivot, cntInner];
                    ATA[pivot, cntInner] = temp;
                    temp = inv[col, cntInner];
                    inv[col, cntInner] = inv[pivot, cntInner];
                    inv[pivot, cntInner] = temp;
                }

                // Scale the pivot row to 1, then clear this column in every other row.
                double pivotVal = ATA[col, col];
                for (int cntInner = 0; cntInner < n; cntInner++)
                {
                    ATA[col, cntInner] /= pivotVal;
                    inv[col, cntInner] /= pivotVal;
                }
                for (int cnt = 0; cnt < n; cnt++)
                {
                    double factor = ATA[cnt, col];
                    if (cnt == col || factor == 0)
                    {
                        continue;
                    }
                    for (int cntInner = 0; cntInner < n; cntInner++)
                    {
                        ATA[cnt, cntInner] -= factor * ATA[col, cntInner];
                        inv[cnt, cntInner] -= factor * inv[col, cntInner];
                    }
                }
            }

            return MultiplyMatrix(inv, AT);
        } // End method.

        // Sort the n×1 column 'values' ascending. The entries of 'order' move with their values.
        public void BubbleSort(ref double[,] values, ref int[] order)
        {
            int Nd = values.GetLength(0);
            for (int cnt = 0; cnt < Nd - 1; cnt++)
            {
                for (int cntInner = 0; cntInner < Nd - 1 - cnt; cntInner++)
                {
                    if (values[cntInner, 0] > values[cntInner + 1, 0])
                    {
                        double temp = values[cntInner, 0];
                        values[cntInner, 0] = values[cntInner + 1, 0];
                        values[cntInner + 1, 0] = temp;
                        int tempOrder = order[cntInner];
                        order[cntInner] = order[cntInner + 1];
                        order[cntInner + 1] = tempOrder;
                    }
                }
            }
        } // End method.

        // The largest element.
        public double FindMaxMatrix(double[,] m)
        {
            double max = double.MinValue;
            foreach (double value in m)
            {
                max = Math.Max(max, value);
            }
            return max;
        } // End method.

    } // End class.
} // End namespace.
