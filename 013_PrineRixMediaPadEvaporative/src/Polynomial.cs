/*
 * Holds a polynomial as a list of coefficients and evaluates it. Evaluate treats the first
 * coefficient as the highest power, so (2, 3, 4) means 2x² + 3x + 4. Addition combines the lists
 * index by index, subtraction scales by -1 then adds, and Scale and Clone return new instances
 * without changing their inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineRix.MediaPadEvaporative
{
    internal class Polynomial
    {

        internal List<double> Coefficients { get; private set; }
        internal int Degree
        {
            get
            {
                // An empty list gives -1.
                return Coefficients.Count - 1;
            }
        }

        internal Polynomial()
        {
            Coefficients = new List<double>();
        }

        internal Polynomial(double a0, double a1)
        {
            Coefficients = new List<double>(new[] { a0, a1 });
        }

        internal Polynomial(double a0, double a1, double a2)
        {
            Coefficients = new List<double>(new[] { a0, a1, a2 });
        }

        internal Polynomial(double a0, double a1, double a2, double a3)
        {
            Coefficients = new List<double>(new[] { a0, a1, a2, a3 });
        }

        internal Polynomial(double a0, double a1, double a2, double a3, double a4)
        {
            Coefficients = new List<double>(new[] { a0, a1, a2, a3, a4 });
        }

        internal Polynomial(IEnumerable<double> coefficients)
        {
            // The list constructor copies the sequence, so later changes to the source do not
            // reach this polynomial.
            Coefficients = new List<double>(coefficients);
        }

        internal static Polynomial Scale(Polynomial p, double k)
        {
            var c = p.Clone();
            for (var i = 0; i < c.Coefficients.Count; i++)
            {
                // Mutates only the clone, which leaves p unchanged.
                c.Coefficients[i] = c.Coefficients[i] * k;
            }
            return c;
        }

        public static Polynomial operator + (Polynomial a, Polynomial b)
        {
            var arrA = a.Coefficients.ToArray();
            var arrB = b.Coefficients.ToArray();

            var sizeA = arrA.GetLength(0);
            var sizeB = arrB.GetLength(0);

            // the max num of column
            var size = sizeA > sizeB ? sizeA : sizeB;

            // result array or double
            var result = new double[size];

            // Entries past the end of the shorter list count as 0. For example, (1, 2, 3) + (4, 5)
            // gives (5, 7, 3).
            for (var i = size - 1; i > -1; i--)
            {
                double a1 = 0;
                double b1 = 0;

                if (i < sizeA)
                {
                    // avoid input array out of bound
                    a1 = arrA[i];
                }
                if (i < sizeB)
                {
                    b1 = arrB[i];
                }

                result[i] = a1 + b1;
            }

            // convert result to Polynomial
            return new Polynomial(result);
        }

        public static Polynomial operator - (Polynomial a, Polynomial b)
        {
            var mb = Scale(b, -1);
            return a + mb;
        }

        // compute the polynomial value for a given x
        internal double Evaluate(double x)
        {
            double result = 0;
            var ex = Degree;

            // The exponent starts at Degree and drops by one per coefficient. For example, (2, 3,
            // 4) at x = 2 gives 8 + 6 + 4 = 18. An empty list returns 0.
            foreach (var a in Coefficients)
            {
                result += a * Math.Pow(x, ex);
                ex--;
            }

            return result;
        }

        internal Polynomial Clone()
        {
            // ToArray copies the values, so the clone's list can be changed independently.
            return new Polynomial(Coefficients.ToArray());
        }
    }
}
