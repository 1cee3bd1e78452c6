/*
 * Defines a one-variable function interface and a Polynomial that implements it over a list of
 * coefficients, with evaluation, scaling, addition, subtraction and copying. Evaluate treats the
 * first list entry as the coefficient of the highest power, and + and - combine the coefficients
 * index by index. Scale and the operators build new polynomials and leave their inputs unchanged.
 */
using System;
using System.Collections.Generic;

namespace CalnoZa
{
    public interface IMathFunction
    {
        double Evaluate(double x);
    }

    [Serializable]
    public class Polynomial : IMathFunction
    {
        /// <summary>
        /// Coefficients order from lower to higher as follow:
        ///   y(x) = a0 + a1x + a2x^2 + an^n;
        /// </summary>
        /// <remarks>
        /// a0, a1, a2....an assumes an index of 0, 1, 2, ..n in the Coefficient list.
        /// </remarks>
        public List<double> Coefficients { get; private set; }
        /// <summary>
        /// An empty list gives -1.
        /// </summary>
        public int Degree { get { return Coefficients.Count - 1; }}


        /// <summary>
        /// Default constructor
        /// </summary>
        /// <remarks>
        /// Coefficients cannot be emptied.
        /// </remarks>
        public Polynomial()
        {
            // Starts with no coefficients, so Evaluate returns 0.
            Coefficients = new List<double>();
        }

        public Polynomial(double a0, double a1)
        {
            double[] coeff = {a0, a1};
            Coefficients = new List<double>(coeff);
        }

        public Polynomial(double a0, double a1, double a2)
        {
            double[] coeff = { a0, a1, a2 };
            Coefficients = new List<double>(coeff);
        }

        public Polynomial(double a0, double a1, double a2, double a3)
        {
            double[] coeff = { a0, a1, a2, a3 };
            Coefficients = new List<double>(coeff);
        }

        public Polynomial(double a0, double a1, double a2, double a3, double a4)
        {
            double[] coeff = { a0, a1, a2, a3, a4 };
            Coefficients = new List<double>(coeff);
        }

        public Polynomial(IEnumerable<double> coefficients)
        {
            Coefficients = new List<double>(coefficients);
        }

        /// <summary>
        /// Walks the coefficients with the exponent starting at Degree and falling by one, so the
        /// first entry multiplies the highest power: [2, 3, 4] at x = 2 gives 2*4 + 3*2 + 4*1 = 18.
        /// </summary>
        public double Evaluate(double x)
        {
            double sum = 0;
            int exponent = Degree;

            foreach (double coefficient in Coefficients)
            {
                sum += coefficient * Math.Pow(x, exponent);
                exponent--;
            }

            return sum;
        }

        /// <summary>
        /// Works on a clone, so p is unchanged; k = -1 gives the negation that subtraction uses.
        /// </summary>
        public static Polynomial Scale(Polynomial p, double k)
        {
            Polynomial newP = p.Clone();

            for (int i = 0; i < newP.Coefficients.Count; i++)
            {
                newP.Coefficients[i] = newP.Coefficients[i] * k; 
            }

            return newP;
        }

        /// <summary>
        /// Adds coefficients at equal indexes and treats missing entries of the shorter list as 0,
        /// so [1, 2, 3] + [4, 5] gives [5, 7, 3]. The result has the length of the longer list.
        /// </summary>
        public static Polynomial operator + (Polynomial a, Polynomial b)
        {
            double[] firstArray = a.Coefficients.ToArray();
            double[] secondArray = b.Coefficients.ToArray();

            int n = firstArray.GetLength(0);
            int m = secondArray.GetLength(0);

            int cols;
            if (n > m)
            {
                cols = n;
            }
            else
            {
                cols = m;
            }

            double[] newCoeffArray = new double [cols];

            for (int i = cols - 1; i > -1; i--)
            {
                double firstVal = 0;
                double secondVal = 0;
                
                if (i < n)
                {
                    firstVal = firstArray[i];
                }

                if (i < m)
                {
                    secondVal = secondArray[i];
                }
                
                newCoeffArray[i] = firstVal + secondVal;
            }

            return new Polynomial(newCoeffArray);
        }

        /// <summary>
        /// Computes a - b as a + (-1 * b), with the same index alignment as +.
        /// </summary>
        public static Polynomial operator -(Polynomial a, Polynomial b)
        {
            Polynomial bNeg = Scale(b, -1);
            return a + bNeg;
        }

        /// <summary>
        /// Copies the coefficient values into a new list, so changes to the clone do not reach the
        /// source.
        /// </summary>
        public Polynomial Clone()
        {
            return new Polynomial(Coefficients.ToArray());
        }
    }
}
