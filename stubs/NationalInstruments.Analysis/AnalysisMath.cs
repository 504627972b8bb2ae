// Stand-in for NationalInstruments.Analysis.Math (not served as a package): Statistics.Mean and
// LinearAlgebra.PseudoInverse as the circle plot's least-squares fit calls them.
using System;

namespace NationalInstruments.Analysis.Math
{
    public static class Statistics
    {
        /// <summary>The arithmetic mean; NaN for an empty array.</summary>
        public static double Mean(double[] inputArray)
        {
            if (inputArray == null)
            {
                throw new ArgumentNullException("inputArray");
            }
            double sum = 0;
            foreach (double value in inputArray)
            {
                sum += value;
            }
            return sum / inputArray.Length;
        }
    }

    public static class LinearAlgebra
    {
        private const int MaxSweeps = 100;

        /// <summary>
        /// Moore-Penrose pseudo-inverse (n x m) of an m x n matrix from its singular value
        /// decomposition. Singular values not above tolerance count as zero; a tolerance of zero or
        /// less means max(m, n) * largest singular value * machine epsilon.
        /// </summary>
        public static double[,] PseudoInverse(double[,] inputMatrix, double tolerance)
        {
            if (inputMatrix == null)
            {
                throw new ArgumentNullException("inputMatrix");
            }
            int m = inputMatrix.GetLength(0);
            int n = inputMatrix.GetLength(1);
            if (m < n)
            {
                // pinv(A) = pinv(A^T)^T, so the decomposition always works on the tall form.
                return Transpose(PseudoInverse(Transpose(inputMatrix), tolerance));
            }

            double[,] u = (double[,])inputMatrix.Clone();
            double[,] v = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                v[i, i] = 1.0;
            }

            // One-sided Jacobi: rotate column pairs of A·V until all columns are orthogonal; then
            // A·V = U·diag(sigma) with the column norms as singular values.
            for (int sweep = 0; sweep < MaxSweeps; sweep++)
            {
                bool rotated = false;
                for (int p = 0; p < n - 1; p++)
                {
                    for (int q = p + 1; q < n; q++)
                    {
                        double alpha = 0, beta = 0, gamma = 0;
                        for (int i = 0; i < m; i++)
                        {
                            alpha += u[i, p] * u[i, p];
                            beta += u[i, q] * u[i, q];
                            gamma += u[i, p] * u[i, q];
                        }
                        if (gamma == 0 || System.Math.Abs(gamma) <= 1e-15 * System.Math.Sqrt(alpha * beta))
                        {
                            continue;
                        }
                        rotated = true;
                        double zeta = (beta - alpha) / (2 * gamma);
                        double t = (zeta >= 0 ? 1.0 : -1.0) / (System.Math.Abs(zeta) + System.Math.Sqrt(1 + zeta * zeta));
                        double c = 1 / System.Math.Sqrt(1 + t * t);
                        double s = c * t;
                        Rotate(u, m, p, q, c, s);
                        Rotate(v, n, p, q, c, s);
                    }
                }
                if (!rotated)
                {
                    break;
                }
            }

            double[] sigma = new double[n];
            double maxSigma = 0;
            for (int j = 0; j < n; j++)
            {
                double norm = 0;
                for (int i = 0; i < m; i++)
                {
                    norm += u[i, j] * u[i, j];
                }
                sigma[j] = System.Math.Sqrt(norm);
                maxSigma = System.Math.Max(maxSigma, sigma[j]);
            }
            double limit = tolerance > 0 ? tolerance : System.Math.Max(m, n) * maxSigma * 2.220446049250313e-16;

            // pinv(A) = V · diag(1/sigma) · U^T, where U's columns are A·V's columns over sigma, so
            // each kept column j adds v[:, j] · (A·V)[:, j]^T / sigma^2.
            double[,] result = new double[n, m];
            for (int j = 0; j < n; j++)
            {
                if (sigma[j] <= limit)
                {
                    continue;
                }
                double inverseSquare = 1 / (sigma[j] * sigma[j]);
                for (int r = 0; r < n; r++)
                {
                    double factor = v[r, j] * inverseSquare;
                    if (factor == 0)
                    {
                        continue;
                    }
                    for (int c = 0; c < m; c++)
                    {
                        result[r, c] += factor * u[c, j];
                    }
                }
            }
            return result;
        }

        private static void Rotate(double[,] matrix, int rows, int p, int q, double c, double s)
        {
            for (int i = 0; i < rows; i++)
            {
                double mp = matrix[i, p];
                double mq = matrix[i, q];
                matrix[i, p] = c * mp - s * mq;
                matrix[i, q] = s * mp + c * mq;
            }
        }

        private static double[,] Transpose(double[,] matrix)
        {
            int rows = matrix.GetLength(0);
            int columns = matrix.GetLength(1);
            double[,] result = new double[columns, rows];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    result[j, i] = matrix[i, j];
                }
            }
            return result;
        }
    }
}
