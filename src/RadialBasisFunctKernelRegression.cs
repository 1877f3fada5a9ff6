using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace WindowsFormsApp1
{
    /// <summary>
    /// Fits and evaluates a kernel ridge regression model. The kernel is a Gaussian radial basis
    /// function plus a constant 1. Each step works on z-score normalised data, and predictions are
    /// mapped back to original units before they are scored.
    /// </summary>
    internal class RadialBasisFunctKernelRegression
    {
        /// <summary>
        /// Runs the whole pipeline: read, normalise, split 80/20, cross-validate, fit, predict,
        /// then score and write the results.
        /// </summary>
        public void Run()
        {
            /* Read csv file */
            mMatrix m = new mMatrix();
            string csvLoc = "D:/Lanratro_2021.csv";
            double[,] Data = m.ReadCsvFile(csvLoc);
            string savedLoc = "D:/RBF_KernelRegressionModel";
            m.CreateFolder(savedLoc);

            int NumRow = Data.GetLength(0);
            int NumCol = Data.GetLength(1);

            /* ZScore Normalization on original data matrix */
            double[,] DataMean = m.MeanMatrixColumn(Data);
            double[,] DataStd = m.StdMatrixColumn(Data);
            // The target is the last CSV column, so its mean and std are kept to map predictions
            // back to original units later.
            double ymean = DataMean[0, NumCol - 1];
            double ystd = DataStd[0, NumCol - 1];
            double[,] Data_z = m.ZScoreNormalization(Data);

            // Convert.ToInt16 rounds to the nearest integer (halves to even), so 101 rows give
            // 0.2 * 101 = 20.2, which becomes 20 test rows and 81 training rows. A product above
            // 32767 throws OverflowException.
            int Nd_te = Convert.ToInt16(0.2 * NumRow);
            int Nd_tr = NumRow - Nd_te;
            double[,] TrainDataSet = new double[Nd_tr, NumCol];
            double[,] TestDataSet = new double[Nd_te, NumCol];

            /* Separate train and test datasets in Z-Score Normalization domain */
            RandomSamplingTrTeData(Data_z, Nd_tr, Nd_te, ref TrainDataSet, ref TestDataSet);

            /* Seperate X and T */
            double[,] Xtr = m.RemoveLastColumn(TrainDataSet);
            // ExtractMatrixColumn keeps the target as an N x 1 matrix, which is the shape Fit,
            // Predict and the metrics index as [i, 0].
            double[,] Ttr = m.ExtractMatrixColumn(TrainDataSet, NumCol - 1);
            double[,] Xte = m.RemoveLastColumn(TestDataSet);
            double[,] Tte = m.ExtractMatrixColumn(TestDataSet, NumCol - 1);

            /* Measure Runtime for cross-validation and modeling */
            Stopwatch sw = Stopwatch.StartNew();


            /* Find the best penalty and gamma */
            double[,] dataCV = m.Append_Two_Matrix_Xaxis(Xtr, Ttr);
            // Cross-validation runs on the training rows only, so test rows take no part in
            // choosing parameters.
            double[] Parameters = CrossValidation(dataCV, savedLoc);

            /* Save cv time. */
            double Time_cv = sw.ElapsedMilliseconds;

            // These indices must match the order of the array that CrossValidation returns.
            double s_Best = Parameters[1];
            double Alpha_Best = Parameters[0];

            /* Model learning at the best penalty and gamma */
            double[,] model = Fit(Xtr, Ttr, s_Best, Alpha_Best);

            /* Save training time. */
            double Time_train = sw.ElapsedMilliseconds - Time_cv;

            // Time_cv is measured from the stopwatch start. Time_train is the time elapsed after
            // that, so the two values add up to the total.
            Console.WriteLine("CV time = {0} (ms).", Time_cv);
            Console.WriteLine("Training time = {0} (ms).", Time_train);

            sw.Stop();


            /* Predicting training and testing data */
            double[,] predTr_z = Predict(model, Xtr, Xtr, s_Best);
            // Remapping turns z-scores into original units as z * ystd + ymean, so every metric
            // below is in the target's own units.
            double[,] predTr = m.ZScoreRemapping(predTr_z, ymean, ystd);
            double[,] ActualPredTr = m.ZScoreRemapping(Ttr, ymean, ystd);
            double[,] predTe_z = Predict(model, Xtr, Xte, s_Best);
            double[,] predTe = m.ZScoreRemapping(predTe_z, ymean, ystd);
            double[,] ActualPredTe = m.ZScoreRemapping(Tte, ymean, ystd);


            /* Save time */
            double[,] RunTime = new double[,] { { Time_cv, Time_train, Time_train + Time_cv } };
            m.WriteMatrixToCsvFile(RunTime, savedLoc + "/TotalTrainingTimeMat.csv");

            /* Evaluate Model for both phases and Save */
            double[,] Result_Tr = ModelPerformance(ActualPredTr, predTr, "Training", savedLoc);
            double[,] Result_Te = ModelPerformance(ActualPredTe, predTe, "Testing", savedLoc);

            /* Show model performances */
            Console.WriteLine("Training Phase:");
            Console.WriteLine("RMSE = {0}. MAPE = {1}.R2 = {2}. AUCprop = {3}. ",
                Result_Tr[0, 0], Result_Tr[1, 0], Result_Tr[2, 0], Result_Tr[3, 0]);
            Console.WriteLine("Percentage of samples not within 95%CI: {0}.", Result_Tr[4, 0]);
            Console.WriteLine("Percentage of samples with positive residual: {0}.", Result_Tr[5, 0]);

            Console.WriteLine("Testing Phase:");
            Console.WriteLine("RMSE = {0}. MAPE = {1}. R2 = {2}. AUCprop = {3}. ",
                Result_Te[0, 0], Result_Te[1, 0], Result_Te[2, 0], Result_Te[3, 0]);
            Console.WriteLine("Percentage of samples not within 95%CI: {0}.", Result_Te[4, 0]);
            Console.WriteLine("Percentage of samples with positive residual: {0}.", Result_Te[5, 0]);
        }


        /* This method is for cross validation to find best gamma and alpha */
        private double[] CrossValidation(double[,] Data, string SavedLoc
                                     = "D:/RBF_KernelRegression_CrossValidation")
        {
            /* Create a instance of mMatrix class. */
            mMatrix m = new mMatrix();

            /* Create the folder to save all results */
            m.CreateFolder(SavedLoc);

            /* Z score normalization */
            double[,] Data_z = m.ZScoreNormalization(Data);

            /* Cross Validation Step */
            /* Defination of variables  */
            List<double[,]> Xtr_Folds_z = new List<double[,]>();
            List<double[,]> Ttr_Folds_z = new List<double[,]>();
            List<double[,]> Xte_Folds_z = new List<double[,]>();
            List<double[,]> Tte_Folds_z = new List<double[,]>();

            //define the number of subset for cross-validation
            int FoldNum = 5;
            CrossFoldSeparation_Reg(ref Xtr_Folds_z, ref Ttr_Folds_z, ref Xte_Folds_z, ref Tte_Folds_z, Data_z, FoldNum);

            /* Tune Parameters: alpha and gamma */
            double[] Alpha_List = { 0.001, 0.01 };
            double[] s_List = { 1, 5, 8, 10, 15, 20 };
            int Alpha_Num = Alpha_List.Length;
            int s_Num = s_List.Length;

            //Define the best parameters setting.
            double Alpha_Best = Alpha_List[0];
            double s_Best = s_List[0];
            // This sentinel only needs to exceed any reachable RMSE. Normalised targets keep fold
            // RMSE far below it, so the first setting always replaces it.
            double RMSE_Best = 1000000;

            //Define the total number of models
            double TotalNumberOfModels = Alpha_Num * s_Num * FoldNum;
            double count_finishedModels = 0;

            /* Iterate to tune parameters: s and alpha */
            for (int i = 0; i < Alpha_Num; i++)
            {
                double alpha = Alpha_List[i];

                for (int j = 0; j < s_Num; j++)
                {
                    double s = s_List[j];

                    double RMSE_Sum_s_a = 0.0;
                    //Iterate N(=FoldNum) subsets to obtain the average RMSE at each parameter setting
                    for (int k = 0; k < FoldNum; k++)
                    {
                        // The call order here matches the Fit signature (s, alpha).
                        double[,] model_LS = Fit(Xtr_Folds_z[k], Ttr_Folds_z[k], s, alpha);
                        double[,] Y_Os = Predict(model_LS, Xtr_Folds_z[k], Xte_Folds_z[k], s);

                        double RMSE_s_a_i = ComputeRmse(Tte_Folds_z[k], Y_Os);
                        RMSE_Sum_s_a = RMSE_Sum_s_a + RMSE_s_a_i;

                        count_finishedModels += 1;
                    }

                    //Show the current progress
                    double CP = (count_finishedModels * 100) / TotalNumberOfModels;
                    Console.WriteLine("Current Progress is " + CP.ToString("00.00") + "%.");

                    //Calculate the average RMSE at each parameter setting.
                    double RMSE_Avg = RMSE_Sum_s_a / FoldNum;

                    //Pick the parameter setting index with minimum RMSE
                    if (RMSE_Avg < RMSE_Best) {

                        RMSE_Best = RMSE_Avg;
                        //Update the best parameter setting
                        Alpha_Best = alpha;
                        s_Best = s;
                    }
                }
            }


            Console.WriteLine("Alpha_Best = {0}.", Alpha_Best);
            Console.WriteLine("s_Best = {0}.", s_Best);
            Console.WriteLine("RMSE_Best = {0}.", RMSE_Best);

            //Return the best parameters setting
            double[] Parameters = { Alpha_Best, s_Best };

            return Parameters;
        }


        /* RBF_Kernel */
        public double RBF_Kernel(double[,] x, double[,] y, double s)
        {
            //Kenrel evaluation
            double Z = 0.0;
            int Col = x.GetLength(1);
            for (int i = 0; i < Col; i++)
            {
                Z = Z + ((x[0, i] - y[0, i]) * (x[0, i] - y[0, i]));
            }
            return Math.Exp((-Z) / (2 * s * s));
        }


        /* Fit function */
        public double[,] Fit(double[,] Xtr_z, double[,] Ttr_z, double s, double alpha)
        {
            //Create a instance of mMatrix class. 
            mMatrix m = new mMatrix();

            //initialize the size of kernel matrix.
            int NumData = Xtr_z.GetLength(0);
            double[,] Kernel = new double[NumData, NumData];

            //Calculate kernel values
            for (int i = 0; i < NumData; i++)
            {
                for (int j = 0; j < NumData; j++)
                {
                    double[,] x = m.ExtractMatrixRow(Xtr_z, i);
                    double[,] y = m.ExtractMatrixRow(Xtr_z, j);
                    // Adding 1 to every kernel entry acts as a constant bias term. Predict must
                    // add the same 1, or the fitted weights will not match.
                    Kernel[i, j] = (RBF_Kernel(x, y, s) + 1);
                }
            }

            //Kernel ridge regression
            double[,] Alpha_Diag = m.CreateDiagonalMatrix(alpha, NumData);
            double[,] add = m.Add2Matrix(Kernel, Alpha_Diag);
            double[,] psinv = m.PseudoInverse_IndependentColumns(add);
            double[,] model = m.MultiplyMatrix(psinv, Ttr_z);

            /* Return Model */
            return model;
        }


        /* Predict function */
        public double[,] Predict(double[,] model, double[,] Xtr, double[,] Xte, double s)
        {
            //Create a instance of mMatrix class. 
            mMatrix m = new mMatrix();

            //initialize output
            int NumData_te = Xte.GetLength(0);
            double[,] pred = new double[NumData_te, 1];

            //Predict y
            for (int j = 0; j < NumData_te; j++)
            {
                double[,] xTe = m.ExtractMatrixRow(Xte, j);

                int NumData_tr = Xtr.GetLength(0);
                double[,] x = new double[NumData_tr, 1];
                for (int i = 0; i < NumData_tr; i++)
                {
                    double[,] xTr = m.ExtractMatrixRow(Xtr, i);
                    // This adds the same constant 1 as in Fit.
                    x[i, 0] = (RBF_Kernel(xTe, xTr, s) + 1);
                }
                double[,] Trans_model = m.TransposeMatrix(model);
                double[,] p = m.MultiplyMatrix(Trans_model, x);
                pred[j, 0] = p[0, 0];
            }

            /* Return pred */
            return pred;
        }


        /* Compute RMSE */
        public double ComputeRmse(double[,] Y_O, double[,] Data_Y)
        {
            double Sum = 0.0;
            int Row = Y_O.GetLength(0);
            double d;
            for (int i = 0; i < Row; i++)
            {
                d = (Y_O[i, 0] - Data_Y[i, 0]) * (Y_O[i, 0] - Data_Y[i, 0]);
                Sum = Sum + d;
            }
            Sum = Sum / Row;
            Sum = Math.Sqrt(Sum);

            return Sum;
        }


        /* Compute MAPE */
        public double ComputeMape(double[,] Data_Y, double[,] Y_O)
        {
            double Sum = 0.0;
            for (int i = 0; i < Data_Y.GetLength(0); i++)
            {
                // Data_Y is the denominator, so the order of the arguments matters. Here the first
                // argument holds the actual values.
                // Zeros are taken as 1e-5 without changing the caller's arrays.
                double Actual = Data_Y[i, 0];
                double Predicted = Y_O[i, 0];
                if (Actual == 0)
                {
                    Actual = 0.00001;
                }
                if (Predicted == 0)
                {
                    Predicted = 0.00001;
                }
                double d = Math.Abs((Actual - Predicted) / Actual);
                Sum = Sum + d;
            }
            Sum = Sum * 100 / Data_Y.GetLength(0);

            return Sum;
        }


        /* Compute R-Square */
        public double ComputeRSquare(double[,] Y_O, double[,] Data_Y)
        {
            double a = 0.0;
            for (int i = 0; i < Data_Y.GetLength(0); i++)
            {
                a = a + Data_Y[i, 0];
            }
            double a1 = a / Data_Y.GetLength(0);

            double b = 0.0;
            for (int i = 0; i < Data_Y.GetLength(0); i++)
            {
                b = b + Math.Pow((Data_Y[i, 0] - a1), 2);
            }

            double c = 0.0;
            for (int i = 0; i < Data_Y.GetLength(0); i++)
            {
                c = c + Math.Pow((Data_Y[i, 0] - Y_O[i, 0]), 2);
            }
            double R2 = 1 - (c / b);

            return R2;
        }


        /* Regression Error Characteristic(REC) Curve */
        public double[,] RegressionErrorCCurve(double[,] ActualVal, double[,] PredictedVal)
        {
            int numData = ActualVal.GetLength(0);
            double[,] AbsError = new double[numData, 1];
            int[] ErrorIndex = new int[numData];
            for (int i = 0; i < numData; i++)
            {
                // The percentage is relative to the size of the actual value, so an actual of 0
                // gives an infinite or NaN error.
                AbsError[i, 0] = (Math.Abs((ActualVal[i, 0] - PredictedVal[i, 0]) * 100) / Math.Abs(ActualVal[i, 0]));
                ErrorIndex[i] = i;
            }

            mMatrix m = new mMatrix();
            m.BubbleSort(ref AbsError, ref ErrorIndex);  /* sort an absolute error */
            double[,] yaxis = new double[1, numData];
            for (int i = 0; i < numData; i++)
            {
                double err = AbsError[i, 0];
                // Counting with <= means tied errors all get the same, highest cumulative
                // fraction.
                for (int j = 0; j < numData; j++)
                {
                    if (AbsError[j, 0] <= err)
                    {
                        yaxis[0, i] += 1;
                    }
                }
            }
            for (int i = 0; i < numData; i++)
            {
                yaxis[0, i] = yaxis[0, i] / numData;
            }

            double[,] xaxis = m.TransposeMatrix(AbsError);

            return m.Append_Two_Matrix_Yaxis(xaxis, yaxis);
        }


        /* REC Curve */
        public double[,] RegressionErrorCCurveRequireMaxError(double[,] ActualVal, double[,] PredictedVal, double MaxError)
        {
            int numData = ActualVal.GetLength(0);
            double[,] AbsError = new double[numData, 1];
            int[] ErrorIndex = new int[numData];
            for (int i = 0; i < numData; i++)
            {
                AbsError[i, 0] = Math.Abs(ActualVal[i, 0] - PredictedVal[i, 0]);
                ErrorIndex[i] = i;
            }

            mMatrix m = new mMatrix();
            m.BubbleSort(ref AbsError, ref ErrorIndex);  /* sort an absolute error */

            double MaxVal = m.FindMaxMatrix(AbsError);
            if (MaxVal < MaxError)
            {
                double[,] extend = new double[1, 1];
                extend[0, 0] = MaxError;
                AbsError = m.Append_Two_Matrix_Yaxis(AbsError, extend);
                numData += 1;
            }

            double[,] yaxis = new double[1, numData];
            for (int i = 0; i < numData; i++)
            {
                double err = AbsError[i, 0];
                for (int j = 0; j < numData; j++)
                {
                    if (AbsError[j, 0] <= err)
                    {
                        yaxis[0, i] += 1;
                    }
                }
            }
            for (int i = 0; i < numData; i++)
            {
                yaxis[0, i] = yaxis[0, i] / numData;
            }

            double[,] xaxis = m.TransposeMatrix(AbsError);

            return m.Append_Two_Matrix_Yaxis(xaxis, yaxis);
        }


        /* AUC of Regression Error Characteristic (REC) Curve */
        public double ComputeAreaUnderREECC(double[,] RECCurve)
        {
            mMatrix m = new mMatrix();

            // The curve is stored as 2 x N, so the number of points is the column count.
            int NumPoints = RECCurve.GetLength(1);
            double[,] PrbRECCurve = m.ExtractMatrixRow(RECCurve, 1);
            double[,] AbsErrREECurve = m.ExtractMatrixRow(RECCurve, 0);

            double Area = 0.0;
            for (int i = 0; i < NumPoints - 1; i++)
            {
                double a = PrbRECCurve[0, i];
                double b = PrbRECCurve[0, i + 1];
                double h = AbsErrREECurve[0, i + 1] - AbsErrREECurve[0, i];
                double t_Area = TrapezoidArea(a, b, h);
                Area = Area + t_Area;
            }

            return Area;
        }


        /* compute procentage normalized area under REC curve. */
        public double ComputePropAreaUnderREECC(double[,] RECCurve)
        {
            mMatrix m = new mMatrix();

            double[,] AbsErrREECurve = m.ExtractMatrixRow(RECCurve, 0);
            double MaxAbsErrREECurve = m.FindMaxMatrix(AbsErrREECurve);

            double AreaUnderREEC = ComputeAreaUnderREECC(RECCurve);

            return AreaUnderREEC / MaxAbsErrREECurve;
        }


        public double TrapezoidArea(double a, double b, double h)
        {
            return (a + b) * h / 2;
        }


        /* This method randomly separates TrainDataSet and TestDataSet from overall dataset. */
        public void RandomSamplingTrTeData(double[,] Data, int Nd_tr, int Nd_te,
                                            ref double[,] TrainDataSet, ref double[,] TestDataSet)
        {
            //Create a instance of mMatrix class. 
            mMatrix m = new mMatrix();

            int DataRow = Data.GetLength(0);
            int DataCol = Data.GetLength(1) - 1;

            int[] RandArray = m.RandPerm(DataRow);

            //Store the indices for TrainDataSet and TestDataSet, respectively.
            int[] TrainIndex = new int[Nd_tr];
            int[] TestIndex = new int[Nd_te];

            //Divide the RandArray into train and test
            for (int i = 0; i < DataRow; i++)
            {
                if (i < TrainIndex.Length)

                    TrainIndex[i] = RandArray[i];

                if (i >= TrainIndex.Length)

                    TestIndex[i - TrainIndex.Length] = RandArray[i];
            }

            //for training
            for (int i = 0; i < TrainIndex.Length; i++)
            {
                for (int j = 0; j < DataCol + 1; j++)
                {
                    int index = TrainIndex[i];
                    TrainDataSet[i, j] = Data[index, j];
                }
            }

            //for testing
            for (int i = 0; i < TestIndex.Length; i++)
            {
                for (int j = 0; j < DataCol + 1; j++)
                {
                    int index = TestIndex[i];
                    TestDataSet[i, j] = Data[index, j];
                }
            }
        }


        /* This method separates Folds (sets for cross-validation)  */
        public void CrossFoldSeparation_Reg(ref List<double[,]> Xtr_Folds, ref List<double[,]> Ttr_Folds, ref List<double[,]> Xte_Folds, ref List<double[,]> Tte_Folds, double[,] Data, int FoldNum)
        {
            //Create a instance of mMatrix class. 
            mMatrix m = new mMatrix();

            //Create the initial value
            int NumData = Data.GetLength(0);
            int NumCol = Data.GetLength(1);
            int Input_Size = NumCol - 1;

            /* Extract target vector as well as inputs from data */
            double[,] Ttr = m.ExtractMatrixColumn(Data, NumCol - 1);
            int[] Col_Index = m.OrderList(NumCol - 1);
            double[,] Xtr = m.ExtractMultipleColumns(Data, Col_Index);

            /* Refine original train dataset to form input and target arrays */
            List<double[,]> X_Folds_Mat = new List<double[,]>();
            List<double[,]> T_Folds_Mat = new List<double[,]>();

            /* Scramble order of rows in each of input and target matrices, once for all folds */
            int[] Scramble = m.RandPermV2(NumData);

            for (int k = 0; k < FoldNum; k++)
            {
                List<int> Index = m.Linspace(0, NumData, FoldNum);

                /* Obtain new ordered list of rows from Index */
                int Select_Index_Start = Index[k];
                int Select_Index_End = Index[k + 1];
                List<double[,]> Subset_X_Folds_List = new List<double[,]>();
                List<double[,]> Subset_T_Folds_List = new List<double[,]>();
                for (int i = Select_Index_Start; i < Select_Index_End; i++)
                {
                    int Select_Index = Scramble[i];

                    /* Extract according to index -> single rows */
                    double[,] Row_X_Folds_Mat = m.ExtractMatrixRow(Xtr, Select_Index);
                    double[,] Row_T_Folds_Mat = m.ExtractMatrixRow(Ttr, Select_Index);

                    /* Append these rows to lists -> multiple rows */
                    Subset_X_Folds_List.Add(Row_X_Folds_Mat);
                    Subset_T_Folds_List.Add(Row_T_Folds_Mat);
                }

                /* Convert these lists to double array of X and T -> kth subfold */
                double[,] Subset_X_Folds_Mat = m.ConvertListToMatrix(Subset_X_Folds_List);
                double[,] Subset_T_Folds_Mat = m.ConvertListToMatrix(Subset_T_Folds_List);

                X_Folds_Mat.Add(Subset_X_Folds_Mat);
                T_Folds_Mat.Add(Subset_T_Folds_Mat);
            }

            List<int> FoldIndex = m.Linspace(0, FoldNum - 1, FoldNum - 1);

            for (int k = 0; k < FoldNum; k++)
            {
                /* Select test set of folds for transformation */
                double[,] Xte_Fold = X_Folds_Mat[k];
                double[,] Tte_Fold = T_Folds_Mat[k];

                /* Push back to list -> Zscore mode */
                Xte_Folds.Add(Xte_Fold);
                Tte_Folds.Add(Tte_Fold);

                /* Select training set of folds for transformation */
                double[,] Xtr_Fold_1 = new double[1, Input_Size];
                double[,] Ttr_Fold_1 = new double[1, 1];
                List<int> FoldIndex_1 = new List<int>();
                for (int i = 0; i < FoldIndex.Count; i++)
                {
                    FoldIndex_1.Add(FoldIndex[i]);
                }
                // List.Remove removes the value k, not the element at position k, so the excluded
                // group is the one with that fold number.
                FoldIndex_1.Remove(k);

                for (int i = 0; i < FoldIndex_1.Count; i++)
                {
                    int Current_Train_Index = FoldIndex_1[i];

                    Xtr_Fold_1 = m.Append_Two_Matrix_Yaxis(Xtr_Fold_1, X_Folds_Mat[Current_Train_Index]);
                    Ttr_Fold_1 = m.Append_Two_Matrix_Yaxis(Ttr_Fold_1, T_Folds_Mat[Current_Train_Index]);
                }

                double[,] Xtr_Fold = m.RemoveFirstRow(Xtr_Fold_1);
                double[,] Ttr_Fold = m.RemoveFirstRow(Ttr_Fold_1);
                /* Push back to list -> Zscore mode */
                Xtr_Folds.Add(Xtr_Fold);
                Ttr_Folds.Add(Ttr_Fold);
            }
        }


        /*  This method computes different performance measures, e.g. RMSE, MAPE, R-Square, and AUC proportion to train or test model. */
        public double[,] ModelPerformance(double[,] Ttr, double[,] Ytr, string PhaseName, string SavedLoc)
        {
            mMatrix m = new mMatrix();
            // The residual is actual minus predicted, so a positive residual means the model
            // predicted too low.
            double[,] Residual = m.Substract2Matrix(Ttr, Ytr);
            double[,] AbsResidual = m.AbsMatrix(Residual);

            /* Compute the stardard deviation of residual, it's needed for plotting confidence interval of predictions */
            double Stdv = m.StdMatrixColumn(AbsResidual)[0, 0];

            /* Compute percentage of samples whose actual responses are not within 95% confidence interval of predictions */
            //Defination of variables and confidence interval
            int Sample_Num = Ttr.GetLength(0);
            double[,] Lim_Upper = new double[Sample_Num, 1];
            double[,] Lim_Lower = new double[Sample_Num, 1];
            double out_Num = 0.0;
            double underEst_Num = 0.0;  /* numbers of underestimation */
            for (int i = 0; i < Sample_Num; i++)
            {
                // The band is the prediction plus or minus two standard deviations of the absolute
                // residuals, computed once and applied to every sample.
                Lim_Upper[i, 0] = Ytr[i, 0] + (2 * Stdv);  /* Mean + 2Stdv(95% conf) */
                Lim_Lower[i, 0] = Ytr[i, 0] - (2 * Stdv);  /* Mean - 2Stdv(95% conf) */
                if ((Ttr[i, 0] > Lim_Upper[i, 0]) || (Ttr[i, 0] < Lim_Lower[i, 0]))
                {
                    out_Num += 1;
                }
                if ((Ttr[i, 0] - Ytr[i, 0]) > 0)
                {
                    underEst_Num += 1;
                }
            }

            /* Compute the percentage. */
            double percentageOut_Num = out_Num * 100 / Sample_Num; /* proportion not within CI_95% of predictions */
            double percentageUnderEst_Num = underEst_Num * 100 / Sample_Num; /* proportion of under estimation */

            /* Append target, prediction and LimUpper and Lower for plotting 95% CI of predictions */
            double[,] ActualPred = m.Append_Two_Matrix_Xaxis(Ttr, Ytr);
            double[,] ActualPred_95CI = m.Append_Two_Matrix_Xaxis(ActualPred, Lim_Upper);
            ActualPred_95CI = m.Append_Two_Matrix_Xaxis(ActualPred_95CI, Lim_Lower);

            /* Compute RMSE to evaluate the model. */
            double RMSE = ComputeRmse(Ttr, Ytr);

            /* Compute MAPE to evaluate the model. */
            double MAPE = ComputeMape(Ttr, Ytr);

            /* Compute RSquare to evaluate the model. */
            double RSquare = ComputeRSquare(Ytr, Ttr);

            /* Regression Error Characteristic (REC) Curve */
            double[,] RECCurve = RegressionErrorCCurve(Ttr, Ytr);

            /* Proportion of Area Under REC Curve */
            double PropAUC = ComputePropAreaUnderREECC(RECCurve);


            /* Write different performance outcomes to csv files. */
            //Create the folder to save all results
            m.CreateFolder(SavedLoc);
            double[,] CompAct = m.Append_Two_Matrix_Xaxis(Ttr, Ytr); /* Model's Prediction */
            m.WriteMatrixToCsvFile(CompAct, SavedLoc + "/Result_" + PhaseName + "Phase.csv");
            m.WriteMatrixToCsvFile(ActualPred_95CI, SavedLoc + "/Result_with_PI" + PhaseName + "Phase.csv");
            m.WriteMatrixToCsvFile(Residual, SavedLoc + "/Residual" + PhaseName + "Phase.csv");
            m.WriteMatrixToCsvFile(AbsResidual, SavedLoc + "/AbsoluteResidual" + PhaseName + "Phase.csv");

            /* Write REC curve to csv file */
            m.WriteMatrixToCsvFile(RECCurve, SavedLoc + "/REECurve" + PhaseName + "Phase.csv");

            /* Return all model performance outcomes */
            double[,] PerformanceOutcomes = new double[,]
                      { {RMSE},
                        {MAPE},
                        {RSquare},
                        {PropAUC},
                        {percentageOut_Num},
                        {percentageUnderEst_Num}
                      };

            return PerformanceOutcomes;
        }
    }
}
