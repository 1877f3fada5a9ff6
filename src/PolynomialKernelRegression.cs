using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Fits kernel ridge regression with a polynomial kernel plus a constant 1 on z-scored data.
    /// Settings are picked from a small grid by five-fold cross-validation.
    /// </summary>
    class PolynomialKernelRegression
    {
        public void Run()
        {
            // Instantiate mMatrix class.
            mMatrix M = new mMatrix();

            // Read the raw dataset and its size.
            string Data_loc = "D:/Sample_2021.csv";
            // The last column of the file is the target. Every other column is a feature.
            double[,] RawDataSet = M.ReadCsvFile(Data_loc);
            
            // Save the location.
            string SavedLoc = "D:/PolynomialKernelRegressionModel";
            M.CreateFolder(SavedLoc);

            // Save the mean and standard deviation of target value of whole dataset. 
            // We need such parameter to recover predicted target value back into its original scale in the future.
            int Nd = RawDataSet.GetLength(0); // Number of samples.
            int Nf_1 = RawDataSet.GetLength(1); // Number of columns with last column being target column.
            double[,] RawmeanDataSet = M.MeanMatrixColumn(RawDataSet);
            double[,] RawstdDataSet = M.StdMatrixColumn(RawDataSet);
            // The target's raw mean and std are kept so that predictions and targets can be mapped
            // back to the original units after the model works in z-score space.
            double RawmeanTargetVal = RawmeanDataSet[0, Nf_1 - 1];
            double RawstdTargetVal = RawstdDataSet[0, Nf_1 - 1];

            // Normalize the data.
            double[,] DataSet = M.ZScoreNormalization(RawDataSet); // Each column of 'DataSet' contain zero mean and 1 std value except last column.

            // Divide dataset into training dataset and testing dataset.
            // Training dataset is 80 percent, and testing dataset is 20 percent.
            int NdTe = Convert.ToInt16(0.2 * Nd);
            // The test share is 20 percent, rounded through Convert.ToInt16. For example, Nd = 103
            // gives NdTe = 21 and NdTr = 82. The Int16 conversion overflows once 0.2 * Nd goes
            // past 32767.
            int NdTr = Nd - NdTe;
            double[,] TrainDataSet = new double[NdTr, Nf_1];
            double[,] TestDataSet = new double[NdTe, Nf_1];
            // The split draws a random permutation, so train and test membership changes between
            // runs unless RandPerm is seeded.
            RandomSamplingTrTeData(DataSet, NdTr, NdTe, ref TrainDataSet, ref TestDataSet);

            // Xtr and Ttr. Each column in 'Xtr_z' already contain zero mean and 1 std value.
            double[,] Xtr_z = M.RemoveLastColumn(TrainDataSet);
            // The target column is extracted, so each row still lines up with its row in Xtr_z.
            double[,] Ttr_z = M.ExtractMatrixColumn(TrainDataSet, Nf_1 - 1);

            // Xte and Tte. Each column in 'Xte_z' already contain zero mean and 1 std value.
            double[,] Xte_z = M.RemoveLastColumn(TestDataSet);
            double[,] Tte_z = M.ExtractMatrixColumn(TestDataSet, Nf_1 - 1);




            // Stopwatch is used to chronometer total training time.
            Stopwatch stopWatch = Stopwatch.StartNew();


            // Already contain zero mean and 1 std value.
            double[,] XYTr_z = M.Append_Two_Matrix_Xaxis(Xtr_z, Ttr_z);


            // Cross Validation.
            double[] ParamCV = CrossValidation(XYTr_z, SavedLoc);
            // The stopwatch is not reset, so TrainingTime below is what remains after
            // cross-validation is taken out.
            double CVTime = stopWatch.ElapsedMilliseconds;

            double d_best = ParamCV[1];
            double c_best = ParamCV[2];
            // The order must match CrossValidation's return array: [alpha, d, c].
            double Alpha = ParamCV[0];

            // Training phase.           
            double[,] model_poly_kernel = Fit(Xtr_z, Ttr_z, d_best, c_best, Alpha);
            double TrainingTime = stopWatch.ElapsedMilliseconds - CVTime;

            Console.WriteLine("CV time = {0} (ms).", CVTime);
            Console.WriteLine("Training time = {0} (ms).", TrainingTime);
            stopWatch.Stop();


            // Predict target value of train and test dataset.

            // Already contain zero mean and 1 std value.
            double[,] Ytr_poly_kernel_z = Predict(model_poly_kernel, Xtr_z, Xtr_z, d_best, c_best);
            // Remapping uses the whole dataset's target mean and std, which are the same values
            // used to normalize DataSet.
            double[,] Ytr_poly_kernel = M.ZScoreRemapping(Ytr_poly_kernel_z, RawmeanTargetVal, RawstdTargetVal); // Original Scale.
            double[,] Ttr_z_ori = M.ZScoreRemapping(Ttr_z, RawmeanTargetVal, RawstdTargetVal); // Original Scale.

            // Already contain zero mean and 1 std value.
            double[,] Yte_poly_kernel_z = Predict(model_poly_kernel, Xtr_z, Xte_z, d_best, c_best);
            double[,] Yte_poly_kernel = M.ZScoreRemapping(Yte_poly_kernel_z, RawmeanTargetVal, RawstdTargetVal); // Original Scale.
            double[,] Tte_z_ori = M.ZScoreRemapping(Tte_z, RawmeanTargetVal, RawstdTargetVal); // Original Scale.


            // Write total training time to .csv file.
            double[,] TotalTrainingTimeMat = { { CVTime, TrainingTime, TrainingTime + CVTime } };
            // The columns are cross-validation time, training time and their sum, all in
            // milliseconds.
            M.WriteMatrixToCsvFile(TotalTrainingTimeMat, SavedLoc + "/TotalTrainingTimeMat.csv");


            // Calculate model performance.
            double[,] ModelPerformanceOutput_tr = ModelPerformance(Ttr_z_ori, Ytr_poly_kernel, "Training", SavedLoc);
            // Rows 0 to 5 of the returned column are RMSE, MAPE, R2, AUC proportion, percent
            // outside the interval and percent with positive residual. The console lines below
            // read them by these indices.
            double[,] ModelPerformanceOutput_te = ModelPerformance(Tte_z_ori, Yte_poly_kernel, "Testing", SavedLoc);

            Console.WriteLine("Training Phase:");
            Console.WriteLine("RMSE = {0}. MAPE = {1}.R2 = {2}. AUCprop = {3}. ",
                ModelPerformanceOutput_tr[0, 0], ModelPerformanceOutput_tr[1, 0],
                ModelPerformanceOutput_tr[2, 0], ModelPerformanceOutput_tr[3, 0]);
            Console.WriteLine("Percentage of samples not within 95%CI: {0}.", ModelPerformanceOutput_tr[4, 0]);
            Console.WriteLine("Percentage of samples with positive residual: {0}.", ModelPerformanceOutput_tr[5, 0]);

            Console.WriteLine("Testing Phase:");
            Console.WriteLine("RMSE = {0}. MAPE = {1}. R2 = {2}. AUCprop = {3}. ",
                ModelPerformanceOutput_te[0, 0], ModelPerformanceOutput_te[1, 0],
                ModelPerformanceOutput_te[2, 0], ModelPerformanceOutput_te[3, 0]);
            Console.WriteLine("Percentage of samples not within 95%CI: {0}.", ModelPerformanceOutput_te[4, 0]);
            Console.WriteLine("Percentage of samples with positive residual: {0}.", ModelPerformanceOutput_te[5, 0]);

        }


        // Result: [alpha_best, d_best, c_best].
        private double[] CrossValidation(double[,] Data,
            string SavedLoc = "D:/PolynomialKernelRegression_CrossValidation")
        {
            // Returns [alpha_best, d_best, c_best]. The grid here has 2 × 2 × 1 = 4 combinations,
            // each scored over 5 folds, which makes 20 fits.
            mMatrix M = new mMatrix();
            M.CreateFolder(SavedLoc);

            // Standardize the data, mean = 0 and variance = 1.
            double[,] Std_Data = M.ZScoreNormalization(Data);



            // Completely separate data into 'FoldNum' subsets.
            List<double[,]> Xtr_Folds = new List<double[,]>();
            List<double[,]> Ttr_Folds = new List<double[,]>();
            List<double[,]> Xte_Folds = new List<double[,]>();
            List<double[,]> Tte_Folds = new List<double[,]>();
            int FoldNum = 5;
            // Fold lists are filled in place. Index k of each list belongs to fold k.
            CrossFoldSeparation_Reg(ref Xtr_Folds, ref Ttr_Folds, ref Xte_Folds, ref Tte_Folds, Std_Data, FoldNum);


            double[] alphaArr = { 0.001, 0.01 };
            double[] dArr = { 2, 3 };
            double[] cArr = { 0.1 };
            int Length_alpha = alphaArr.Length;
            int Length_d = dArr.Length;
            int Length_c = cArr.Length;


            // Initial guess for best parameters.
            double alpha_best = alphaArr[0];
            double d_best = dArr[0];
            double c_best = cArr[0];
            // This is a large sentinel value, so the first combination always replaces it, as long
            // as its mean RMSE is below 1e6.
            double RMSE_best = 1000000;

            // Progress.
            double TotalNumberOfIteration = Length_alpha * Length_d * Length_c * FoldNum;
            // Progress counts single fold fits out of TotalNumberOfIteration.
            double CountIter = 0;

            // Cross validation loop.
            for (int cnt_alpha = 0; cnt_alpha < Length_alpha; cnt_alpha++)
            {
                // Alpha.
                double alpha = alphaArr[cnt_alpha];
                for (int cnt_d = 0; cnt_d < Length_d; cnt_d++)
                {
                    double d = dArr[cnt_d];
                    for (int cnt_c = 0; cnt_c < Length_c; cnt_c++)
                    {
                        double c = cArr[cnt_c];

                        double total_RMSE_folds = 0;
                        for (int cnt_folds = 0; cnt_folds < FoldNum; cnt_folds++)
                        {
                            double[,] model = Fit(Xtr_Folds[cnt_folds], Ttr_Folds[cnt_folds], d, c, alpha);

                            // Predictions for the held-out fold use that fold's own training rows
                            // as the kernel basis.
                            double[,] Y_O = Predict(model, Xtr_Folds[cnt_folds], Xte_Folds[cnt_folds], d, c);

                            // RMSE value.
                            double RMSE = ComputeRmse(Tte_Folds[cnt_folds], Y_O);

                            total_RMSE_folds += RMSE;

                            // Progress.
                            CountIter += 1;
                        } // end for (int cnt_folds = 0; cnt_folds < FoldNum; cnt_folds++)

                        // Progress.
                        double Progress = CountIter * 100 / TotalNumberOfIteration;
                        Console.WriteLine("Current Progress is " + Progress.ToString("00.00") + "%.");

                        // Mean RMSE.
                        double Mean_RMSE = total_RMSE_folds / FoldNum;

                        // Best value.
                        if (Mean_RMSE < RMSE_best)
                        {
                            RMSE_best = Mean_RMSE;
                            alpha_best = alpha;
                            d_best = d;
                            c_best = c;
                        } // end if (Mean_RMSE < RMSE_best).

                    } // end for (int cnt_c = 0; cnt_c < Length_c; cnt_c++).
                } // end for (int cnt_d = 0; cnt_d < Length_d; cnt_d++).
            } // end (int cnt_alpha = 0; cnt_alpha < Length_alpha; cnt_alpha++). 

            // Report best parameter.

            Console.WriteLine("Alpha_Best = {0}.", alpha_best);
            Console.WriteLine("d_Best = {0}.", d_best);
            Console.WriteLine("c_Best = {0}.", c_best);
            Console.WriteLine("RMSE_Best = {0}.", RMSE_best);

            return new double[3] { alpha_best, d_best, c_best };

        } // End method.

        // Polynomial Kernel Function.
        public double PolynomialKernel(double[,] x, double[,] y, double d, double c)
        {
            mMatrix M = new mMatrix();
            double[,] YT = M.TransposeMatrix(y);
            // Computes (x·yᵀ + c)^d for two 1×n row vectors. Math.Pow with a non-integer d returns
            // NaN when the base is negative.
            return Math.Pow(M.MultiplyMatrix(x, YT)[0, 0] + c, d);
        }

        // Polynomial kernel fitting.
        public double[,] Fit(double[,] Xtr_z, double[,] Ttr_z, double d, double c, double alpha)
        {
            mMatrix M = new mMatrix();

            // Number of training samples.
            int Ntr = Xtr_z.GetLength(0);

            // Kernel matrix.
            double[,] Kmat = new double[Ntr, Ntr];
            // Builds the full Ntr×Ntr kernel, which costs O(Ntr²) kernel calls. An extra +1 acts
            // as a bias term, and Predict must add the same +1.
            for (int cnt_tr1 = 0; cnt_tr1 < Ntr; cnt_tr1++)
            {
                for (int cnt_tr2 = 0; cnt_tr2 < Ntr; cnt_tr2++)
                {
                    // Extract a row from 'Xtr'.
                    double[,] rowX = M.ExtractMatrixRow(Xtr_z, cnt_tr1);
                    double[,] rowY = M.ExtractMatrixRow(Xtr_z, cnt_tr2);
                    Kmat[cnt_tr1, cnt_tr2] = PolynomialKernel(rowX, rowY, d, c) + 1;
                } // End cnt_tr2 loop.
            } // End cnt_tr1 loop.

            double[,] diag = M.CreateDiagonalMatrix(alpha, Ntr);

            double[,] KmatAddAlpha = M.Add2Matrix(Kmat, diag);


            double[,] KmatAddAlphaInv = M.PseudoInverse_IndependentColumns(KmatAddAlpha);


            // The model is the dual weight vector (K + alpha·I)⁻¹·T, with one entry per training
            // row.
            double[,] model = M.MultiplyMatrix(KmatAddAlphaInv, Ttr_z);

            return model;

        } // End method.

        // Polynomial Kernel Prediction.
        public double[,] Predict(double[,] model, double[,] Xtr, double[,] Xte, double d, double c)
        {
            mMatrix M = new mMatrix();

            // Number of testing samples.
            int Nte = Xte.GetLength(0);

            // Output predicted data.
            double[,] Y_O = new double[Nte, 1];
            for (int cnt_te = 0; cnt_te < Nte; cnt_te++)
            {
                // Each test row is scored against every training row, so this costs O(Nte·Ntr)
                // kernel calls.
                double[,] Xnew = M.ExtractMatrixRow(Xte, cnt_te);

                int Ntr = Xtr.GetLength(0);
                double[,] Knew = new double[Ntr, 1];
                for (int cnt_tr = 0; cnt_tr < Ntr; cnt_tr++)
                {
                    double[,] Xtr_row = M.ExtractMatrixRow(Xtr, cnt_tr);
                    // This +1 matches the one added in Fit. The two must stay consistent.
                    Knew[cnt_tr, 0] = PolynomialKernel(Xnew, Xtr_row, d, c) + 1;
                } // End cnt_tr.

                double[,] modelTrans = M.TransposeMatrix(model);
                // The prediction is weightsᵀ · kernel vector, which gives one scalar.
                double[,] new_point_output = M.MultiplyMatrix(modelTrans, Knew);

                // Record predicted output.
                Y_O[cnt_te, 0] = new_point_output[0, 0];

            } // End cnt_te.

            return Y_O;

        } // End method.

        // Compute root mean square error (RMSE).
        public double ComputeRmse(double[,] Y_O, double[,] Data_Y)
        {
            // RMSE calculcation.
            double RMSE = 0;
            // Both inputs are expected to be N×1 columns of the same length. An empty input
            // divides by zero and gives NaN.
            for (int cnt = 0; cnt < Y_O.GetLength(0); cnt++)
            {
                RMSE += (Y_O[cnt, 0] - Data_Y[cnt, 0]) * (Y_O[cnt, 0] - Data_Y[cnt, 0]);
            }
            RMSE /= Y_O.GetLength(0);
            RMSE = Math.Sqrt(RMSE);
            return RMSE;
        }

        // Compute mean absolute percentage error (MAPE).
        public double ComputeMape(double[,] Data_Y, double[,] Y_O)
        {
            // MAPE calculcation.
            double MAPE = 0;
            for (int cnt = 0; cnt < Data_Y.GetLength(0); cnt++)
            {
                // Zeros are taken as 1e-5 to avoid division by zero. The caller's arrays stay as
                // they are.
                double Actual = Data_Y[cnt, 0];
                double Predicted = Y_O[cnt, 0];
                if (Actual == 0)
                {
                    Actual = 0.00001;
                }
                if (Predicted == 0)
                {
                    Predicted = 0.00001;
                }

                MAPE += Math.Abs((Actual - Predicted) / Actual);
            }
            // The result is a percent. For example, errors of 10% and 30% give MAPE = 20.
            MAPE = MAPE * 100 / Data_Y.GetLength(0);
            return MAPE;
        }

        // Compute R-square value.
        public double ComputeRSquare(double[,] Y_O, double[,] Data_Y)
        {
            // EV value calculation.
            double SumData_Y = 0;
            for (int cnt = 0; cnt < Data_Y.GetLength(0); cnt++)
            {
                SumData_Y += Data_Y[cnt, 0];
            }
            // The mean is taken over the actual values only. Note the parameter order here:
            // predicted first, actual second.
            double Average_Data_Y = SumData_Y / Data_Y.GetLength(0);

            double ssTot = 0;
            for (int cnt = 0; cnt < Data_Y.GetLength(0); cnt++)
            {
                ssTot += Math.Pow((Data_Y[cnt, 0] - Average_Data_Y), 2);
            }

            double ssRes = 0;
            for (int cnt = 0; cnt < Data_Y.GetLength(0); cnt++)
            {
                ssRes += Math.Pow((Data_Y[cnt, 0] - Y_O[cnt, 0]), 2);
            }

            // If every actual value is the same, ssTot is 0 and the result is infinite or NaN.
            double RSquare = 1 - ssRes / ssTot;
            return RSquare;
        }

        // Compute REC curve.
        public double[,] RegressionErrorCCurve(double[,] ActualVal, double[,] PredictedVal)
        {
            // Data size.
            int Nd = ActualVal.GetLength(0);

            // Compute 'error' and sorted 'error_new'.
            double[,] error = new double[Nd, 1];
            int[] errOrdSeq = new int[Nd];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                // This is a percentage error relative to the size of the actual value, so an actual
                // value of zero gives Infinity or NaN.
                error[cnt, 0] = Math.Abs(ActualVal[cnt, 0] - PredictedVal[cnt, 0]) * 100 / Math.Abs(ActualVal[cnt, 0]);
                errOrdSeq[cnt] = cnt;
            } // End cnt.

            // Arrange error to obtain error_new, which is error arranged in increasing magnitude while
            // ordinal sequence errOrdSeq is changed respectively.
            mMatrix M = new mMatrix();
            // Sorts the errors in ascending order and keeps errOrdSeq aligned with the original
            // indices.
            M.BubbleSort(ref error, ref errOrdSeq);

            // Compute accuracy values.
            double[,] accuracy = new double[1, Nd];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                double CurError = error[cnt, 0];
                for (int cntInner = 0; cntInner < Nd; cntInner++)
                {
                    // Accuracy at each error is the fraction of samples with an error at or below
                    // it. For example, sorted errors [1, 2, 2] give accuracy [1/3, 1, 1].
                    if (error[cntInner, 0] <= CurError)
                    {
                        accuracy[0, cnt] += 1;
                    } // End if.
                } // End cntInner.
            } // End cnt.
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                accuracy[0, cnt] = accuracy[0, cnt] / Nd;
            }

            // 'error' arrange order: ascending to descending to fit with accuracy axis.
            // For example: error axis : [0.1, 0.3], accuracy axis: [0.05, 0.96].
            // It means: error 0.1 --> 5 percent accurate. error 0.3 --> 96 percent accurate.
            double[,] errorTrans = M.TransposeMatrix(error);

            // Row 0 holds the sorted errors and row 1 holds the cumulative accuracy, so the result
            // is 2×Nd.
            double[,] RECCurve = M.Append_Two_Matrix_Yaxis(errorTrans, accuracy);

            return RECCurve;
        }

        // Compute REC curve on demand for max error.
        public double[,] RegressionErrorCCurveRequireMaxError(double[,] ActualVal, double[,] PredictedVal,
            double MaxError)
        {
            // Data size.
            int Nd = ActualVal.GetLength(0);

            // Compute 'error' and sorted 'error_new'.
            double[,] error = new double[Nd, 1];
            int[] errOrdSeq = new int[Nd];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                // Unlike RegressionErrorCCurve, the error here is absolute, not a percentage.
                error[cnt, 0] = Math.Abs(ActualVal[cnt, 0] - PredictedVal[cnt, 0]);
                errOrdSeq[cnt] = cnt;
            } // End cnt.

            // Arrange error to obtain error_new, which is error arranged in increasing magnitude while
            // ordinal sequence errOrdSeq is changed respectively.
            mMatrix M = new mMatrix();
            M.BubbleSort(ref error, ref errOrdSeq);

            // If every error is below MaxError, MaxError is added as a final point with accuracy
            // 1, so curves can be compared up to a common limit.
            if (M.FindMaxMatrix(error) < MaxError)
            {
                double[,] appendError = new double[1, 1];
                appendError[0, 0] = MaxError;
                error = M.Append_Two_Matrix_Yaxis(error, appendError);
                Nd += 1;
            }
            // Compute accuracy values.
            double[,] accuracy = new double[1, Nd];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                double CurError = error[cnt, 0];
                for (int cntInner = 0; cntInner < Nd; cntInner++)
                {
                    if (error[cntInner, 0] <= CurError)
                    {
                        accuracy[0, cnt] += 1;
                    } // End if.
                } // End cntInner.
            } // End cnt.
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                accuracy[0, cnt] = accuracy[0, cnt] / Nd;
            }

            // 'error' arrange order: ascending to descending to fit with accuracy axis.
            // For example: error axis : [0.1, 0.3], accuracy axis: [0.05, 0.96].
            // It means: error 0.1 --> 5 percent accurate. error 0.3 --> 96 percent accurate.
            double[,] errorTrans = M.TransposeMatrix(error);

            double[,] RECCurve = M.Append_Two_Matrix_Yaxis(errorTrans, accuracy);

            return RECCurve;
        }

        // Compute Area Under REC curve (AUC).
        public double ComputeAreaUnderREECC(double[,] RECCurve)
        {
            mMatrix M = new mMatrix();

            // Extract error axis value and accuracy axis value.
            int Nd = RECCurve.GetLength(1);
            double[,] accuracyVal = M.ExtractMatrixRow(RECCurve, 1);
            double[,] errorVal = M.ExtractMatrixRow(RECCurve, 0);

            // Trapezoid area approximation.
            double TotalArea = 0;
            // Sums a trapezoid for each pair of neighbouring points, giving Nd − 1 intervals. The
            // result depends on row 0 being sorted ascending.
            for (int cnt = 0; cnt < Nd - 1; cnt++) // Has to end at Nd-1.
            {
                double a = accuracyVal[0, cnt];
                double b = accuracyVal[0, cnt + 1];
                double h = errorVal[0, cnt + 1] - errorVal[0, cnt];

                double Area = TrapezoidArea(a, b, h);
                TotalArea = TotalArea + Area;

            }

            return TotalArea;
        }

        public double ComputePropAreaUnderREECC(double[,] RECCurve)
        {
            mMatrix M = new mMatrix();

            // Extract error axis value.
            double[,] errorVal = M.ExtractMatrixRow(RECCurve, 0);
            double errorMax = M.FindMaxMatrix(errorVal); // Max error.

            // The area is divided by the largest error, which puts it in the range [0, 1]. For
            // example, a maximum error of 4 with area 3 gives 0.75. A zero maximum error gives
            // NaN.
            return ComputeAreaUnderREECC(RECCurve) / errorMax;
        }

        // Calculate the area of trapezoidal shape.
        public double TrapezoidArea(double a, double b, double h)
        {
            // This is the standard trapezoid: the mean of the two parallel sides times the width.
            double Area = (a + b) * h / 2;
            return Area;
        }

        // Randomly generate indices of training samples and testing samples.
        public void RandomSamplingTrTeData(double[,] Data, int Nd_tr, int Nd_te,
            ref double[,] TrainDataSet, ref double[,] TestDataSet)
        {
            mMatrix M = new mMatrix();

            int Nd = Data.GetLength(0);
            int Nf = Data.GetLength(1) - 1;

            // The first Nd_tr entries of the permutation become training rows and the rest become
            // test rows. Nd_tr + Nd_te must equal Nd.
            int[] RandArr = M.RandPerm(Nd);

            // Separate training the testing set.
            int[] trTeArrWithMixSeq_tr = new int[Nd_tr];
            int[] trTeArrWithMixSeq_te = new int[Nd_te];
            for (int cnt = 0; cnt < Nd; cnt++)
            {
                if (cnt < trTeArrWithMixSeq_tr.Length)
                {
                    trTeArrWithMixSeq_tr[cnt] = RandArr[cnt];
                }
                if (cnt >= trTeArrWithMixSeq_tr.Length)
                {
                    trTeArrWithMixSeq_te[cnt - trTeArrWithMixSeq_tr.Length] = RandArr[cnt];
                }
            }

            // Training set.
            for (int cnt = 0; cnt < trTeArrWithMixSeq_tr.Length; cnt++)
            {
                for (int cntInner = 0; cntInner < Nf + 1; cntInner++)
                {
                    int Val = trTeArrWithMixSeq_tr[cnt];
                    // Copies every column, target included, so the output arrays must already be
                    // sized Nd_tr×(Nf+1) and Nd_te×(Nf+1).
                    TrainDataSet[cnt, cntInner] = Data[Val, cntInner];
                }
            } // End cnt.

            // Testing set.
            for (int cnt = 0; cnt < trTeArrWithMixSeq_te.Length; cnt++)
            {
                for (int cntInner = 0; cntInner < Nf + 1; cntInner++)
                {
                    int Val = trTeArrWithMixSeq_te[cnt];
                    TestDataSet[cnt, cntInner] = Data[Val, cntInner];
                }
            } // End cnt.



        } // End method.

        // CrossFoldSeparation method separates 'Data' into training set and testing set
        // for a specific number of folds. 
        // Each (Xtr[n], Ttr[n], Xte[n], Tte[n]) fold. Here, n = 1,2,...,Nf.
        public void CrossFoldSeparation_Reg(ref List<double[,]> Xtr_Folds, ref List<double[,]> Ttr_Folds, ref List<double[,]> Xte_Folds, ref List<double[,]> Tte_Folds,
                                        double[,] Data, int FoldNum)
        {
            mMatrix M = new mMatrix();

            // Size of data.
            int Nd = Data.GetLength(0);
            int Nf_1 = Data.GetLength(1);
            int Nf = Nf_1 - 1;

            // Target values.
            double[,] Data_Y = M.ExtractMatrixColumn(Data, Nf_1 - 1);

            // Rearrange 'Data' matrix so feature vectors are sorted in increasing order.
            int[] OrderList = M.OrderList(Nf_1 - 1);
            // Keeps only the feature columns, Nf_1 − 1 of them, in the order OrderList gives.
            double[,] DataPreProcessed = M.ExtractMultipleColumns(Data, OrderList);

            // First stage cutting.  
            List<double[,]> X_Fold_Original_cut = new List<double[,]>();
            List<double[,]> T_Fold_Original_cut = new List<double[,]>();
            // One permutation for all folds, so that the folds are disjoint and cover every row.
            int[] RandArray = M.RandPermV2(Nd);
            for (int cnt = 0; cnt < FoldNum; cnt++)
            {
                // Each fold is the slice between cut points cnt and cnt+1, so Linspace must return
                // FoldNum + 1 boundaries.
                List<int> CutPoint = M.Linspace(0, Nd, FoldNum);

                // Cut point boundary.
                int CutLeft = CutPoint[cnt];
                int CutRight = CutPoint[cnt + 1];
                // Cut the data.
                List<double[,]> X_Fold_Original_cut_Temp = new List<double[,]>();
                List<double[,]> T_Fold_Original_cut_Temp = new List<double[,]>();

                for (int cntInner = CutLeft; cntInner < CutRight; cntInner++)
                {
                    int Seq = RandArray[cntInner];
                    double[,] Row_cut = M.ExtractMatrixRow(DataPreProcessed, Seq);
                    double[,] Row_cut_y = M.ExtractMatrixRow(Data_Y, Seq);

                    X_Fold_Original_cut_Temp.Add(Row_cut);
                    T_Fold_Original_cut_Temp.Add(Row_cut_y);
                }
                double[,] X_Fold_Original_cut_TempMat = M.ConvertListToMatrix(X_Fold_Original_cut_Temp);
                double[,] T_Fold_Original_cut_TempMat = M.ConvertListToMatrix(T_Fold_Original_cut_Temp);


                X_Fold_Original_cut.Add(X_Fold_Original_cut_TempMat);
                T_Fold_Original_cut.Add(T_Fold_Original_cut_TempMat);
            } // End for (int cnt = 0; cnt < FoldNum; cnt++).


            // Second stage cutting.
            List<int> ctList = M.Linspace(0, FoldNum - 1, FoldNum - 1);
            for (int FoldTarget = 0; FoldTarget < FoldNum; FoldTarget++)
            {
                double[,] X_Fold_Original_cut_cur = X_Fold_Original_cut[FoldTarget];
                double[,] T_Fold_Original_cut_cur = T_Fold_Original_cut[FoldTarget];

                Xte_Folds.Add(X_Fold_Original_cut_cur);
                Tte_Folds.Add(T_Fold_Original_cut_cur);

                // The zero seed row gives Append_Two_Matrix_Yaxis something to start from. It is
                // removed again below.
                double[,] XtrMat_Combine = new double[1, Nf];
                double[,] TtrMat_Combine = new double[1, 1];

                // Preparation work.
                List<int> curFoldInds_Others = new List<int>();
                for (int cnt = 0; cnt < ctList.Count; cnt++)
                {
                    curFoldInds_Others.Add(ctList[cnt]);
                }
                // Takes the held-out fold out of its own training indices.
                curFoldInds_Others.Remove(FoldTarget);

                // Combination work.
                for (int cnt = 0; cnt < curFoldInds_Others.Count; cnt++)
                {
                    int FoldInd = curFoldInds_Others[cnt];
                    XtrMat_Combine = M.Append_Two_Matrix_Yaxis(XtrMat_Combine, X_Fold_Original_cut[FoldInd]);
                    TtrMat_Combine = M.Append_Two_Matrix_Yaxis(TtrMat_Combine, T_Fold_Original_cut[FoldInd]);
                }
                // Remove 1st row which is only zeros.
                double[,] XtrMat_Combine_OnlyLast = M.RemoveFirstRow(XtrMat_Combine);
                double[,] TtrMat_Combine_OnlyLast = M.RemoveFirstRow(TtrMat_Combine);

                Xtr_Folds.Add(XtrMat_Combine_OnlyLast);
                Ttr_Folds.Add(TtrMat_Combine_OnlyLast);

            } // End for (int FoldTarget = 0; FoldTarget < FoldNum; FoldTarget++)

        } // End method.

        // Method to compute all evaluation metrix.
        public double[,] ModelPerformance(double[,] Ttr, double[,] Ytr, string PhaseName, string SavedLoc)
        {
            mMatrix M = new mMatrix();

            // Compute residual, absolute residual and confidence interval.
            double[,] Resi = M.Substract2Matrix(Ttr, Ytr);
            double[,] Resi_abs = M.AbsMatrix(Resi);
            // This is the std of the absolute residuals. It is used as sigma, and the band below
            // is prediction ± 2 sigma.
            double CIsigma = M.StdMatrixColumn(Resi_abs)[0, 0];

            // Number of samples in training set.
            int Ntr = Ttr.GetLength(0);

            // Calculate 95% CI and count number of samples outside 95% CI and 
            // count number of samples with positive residual.
            double[,] YtrPlus2sigma = new double[Ntr, 1];
            double[,] YtrMinus2sigma = new double[Ntr, 1];
            double Count_Outside_Interval = 0;
            double Count_Resi_Pos = 0;
            for (int cnt = 0; cnt < Ntr; cnt++)
            {
                YtrPlus2sigma[cnt, 0] = Ytr[cnt, 0] + 2 * CIsigma;
                YtrMinus2sigma[cnt, 0] = Ytr[cnt, 0] - 2 * CIsigma;

                // Counts samples whose target falls strictly outside the band.
                if ((Ttr[cnt, 0] > YtrPlus2sigma[cnt, 0]) || (Ttr[cnt, 0] < YtrMinus2sigma[cnt, 0]))
                {
                    Count_Outside_Interval += 1;
                }

                if ((Ttr[cnt, 0] - Ytr[cnt, 0]) > 0)
                {
                    Count_Resi_Pos += 1;
                }
            }

            // Both counts are turned into percentages of Ntr.
            double NcountOutsideInterval_Perc = Count_Outside_Interval * 100 / Ntr;
            double NcountResiPos_Perc = Count_Resi_Pos * 100 / Ntr;

            // Combine the signal.
            // Order: actual value - predicted value - positive 2sigma CI value - negative 2sigma CI value.
            double[,] TTr_Ytr_mat = M.Append_Two_Matrix_Xaxis(Ttr, Ytr);
            double[,] TTr_Ytr_mat_CI2sig = M.Append_Two_Matrix_Xaxis(TTr_Ytr_mat, YtrPlus2sigma);
            TTr_Ytr_mat_CI2sig = M.Append_Two_Matrix_Xaxis(TTr_Ytr_mat_CI2sig, YtrMinus2sigma);

            // RMSE
            double RMSE = ComputeRmse(Ttr, Ytr);

            // MAPE
            double MAPE = ComputeMape(Ttr, Ytr);

            // R Squared value
            double R_Squared = ComputeRSquare(Ytr, Ttr);

            // REC curve
            double[,] RECCurve_Temp = RegressionErrorCCurve(Ttr, Ytr);
            // Compute AUC
            double AUCProportion = ComputePropAreaUnderREECC(RECCurve_Temp);

            // Save to .csv file.
            M.CreateFolder(SavedLoc);

            // The file names depend on PhaseName, so running training and testing writes different
            // files into the same folder.
            M.WriteMatrixToCsvFile(TTr_Ytr_mat, SavedLoc + "/Result_" + PhaseName + "Phase.csv");
            M.WriteMatrixToCsvFile(TTr_Ytr_mat_CI2sig, SavedLoc + "/Result_with_PI" + PhaseName + "Phase.csv");
            M.WriteMatrixToCsvFile(Resi, SavedLoc + "/Residual" + PhaseName + "Phase.csv");
            M.WriteMatrixToCsvFile(Resi_abs, SavedLoc + "/AbsoluteResidual" + PhaseName + "Phase.csv");
            M.WriteMatrixToCsvFile(RECCurve_Temp, SavedLoc + "/REECurve" + PhaseName + "Phase.csv");

            return new double[,] { { RMSE }, { MAPE }, { R_Squared }, { AUCProportion }, { NcountOutsideInterval_Perc },
            { NcountResiPos_Perc } };

        }


    } // End class.
} // End namespace.
