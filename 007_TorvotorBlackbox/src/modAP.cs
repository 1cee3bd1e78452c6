/*
 * Small numeric helpers: min/max, inverse trig and hyperbolic functions, and rounding and random
 * helpers built from Math and Visual Basic runtime calls. ArcSin, ArcCos and Atn2 are all derived
 * from Math.Atan, and Pi is computed through ArcCos.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;

namespace Torvotor.Blackbox
{
    internal sealed class modAP
    {
        public const double MachineEpsilon = 5.0e-16;
        public const double MaxRealNumber = 1.0e300;
        public const double MinRealNumber = 1.0e-300;

        /// <summary>
        /// BigNumber and SmallNumber stand in for infinity and zero where a division would blow up
        /// near ±1 or X = 0.
        /// </summary>
        private const double BigNumber = 1.0e70;
        private const double SmallNumber = 1.0e-70;
        private const double PiNumber = 3.14159265358979;

        public static double MaxReal(double M1, double M2)
        {

            double r;
            // Ties, and any comparison with NaN, return M2; MinReal and the int versions behave
            // the same way.
            if (M1 > M2)
            {
                r = M1;
            }
            else
            {
                r = M2;
            }
            return r;

        }

        public static double MinReal(double M1, double M2)
        {

            double r;
            if (M1 < M2)
            {
                r = M1;
            }
            else
            {
                r = M2;
            }
            return r;

        }

        public static int MaxInt(int M1, int M2)
        {

            int r;
            if (M1 > M2)
            {
                r = M1;
            }
            else
            {
                r = M2;
            }
            return r;

        }

        public static int MinInt(int M1, int M2)
        {

            int r;
            if (M1 < M2)
            {
                r = M1;
            }
            else
            {
                r = M2;
            }
            return r;

        }

        public static double ArcSin(double X)
        {
            double r;
            double Temp = Math.Sqrt(1.0 - X * X);
            // Near X = ±1 the square root reaches 0, so atan of a huge signed value gives ±π/2
            // without dividing by zero.
            if (Temp < modAP.SmallNumber)
            {
                r = Math.Atan(modAP.BigNumber * Math.Sign(X));
            }
            else
            {
                r = Math.Atan((double)(X / Temp));
            }
            return r;

        }

        public static double ArcCos(double X)
        {
            double r;
            double Temp = Math.Sqrt(1.0 - X * X);
            if (Temp < modAP.SmallNumber)
            {
                // acos(X) = π/2 − asin(X); 2·atan(1) is π/2, and negating X inside the atan gives
                // the subtraction.
                r = Math.Atan(modAP.BigNumber * Math.Sign(-X)) + 2.0 * Math.Atan(1.0);
            }
            else
            {
                r = Math.Atan((double)(-X / Temp)) + 2.0 * Math.Atan(1.0);
            }
            return r;

        }

        public static double SinH(double X)
        {
            double r = (Math.Exp(X) - Math.Exp(-X)) / 2.0;
            return r;

        }

        public static double CosH(double X)
        {
            double r = (Math.Exp(X) + Math.Exp(-X)) / 2.0;
            return r;
        }

        public static double TanH(double X)
        {

            double r;
            double Temp;
            // Each branch uses only exp of a non-positive number, t = e^(−2|X|), so large |X|
            // gives t near 0 and a result near ±1 instead of overflowing.
            if (X > 0.0)
            {
                Temp = Math.Exp(-X);
                Temp = Temp * Temp;
                r = (1.0 - Temp) / (1.0 + Temp);
            }
            else
            {
                Temp = Math.Exp(X);
                Temp = Temp * Temp;
                r = (Temp - 1.0) / (Temp + 1.0);
            }
            return r;


        }

        public static double Pi()
        {
            // With X = −1 the square root is 0, so ArcCos takes the guarded branch: atan(1e70) ≈
            // π/2, plus π/2, gives π.
            double r = modAP.ArcCos(-1.0);
            return r;
        }

        public static double Power(double Base, double Exponent)
        {
            double r = Math.Pow(Base, Exponent);
            return r;
        }

        public static double Square(double X)
        {
            double r = X * X;
            return r;
        }

        public static double Log10(double X)
        {
            // Change of base; X ≤ 0 gives NaN or negative infinity from Math.Log.
            double r = Math.Log(X) / Math.Log(10.0);
            return r;
        }

        public static double Ceil(double X)
        {
            // Int floors, so −Int(−X) is the ceiling: 2.3 → −2.3 → −3 → 3, while −2.3 → 2.3 → 2 →
            // −2.
            double r = -Conversion.Int(-X);
            return r;
        }

        public static int RandomInteger(int X)
        {
            // Rnd returns values in [0, 1), so the rounded product lies from 0 to X; checked
            // throws if it cannot fit an int.
            int r = checked((int)Math.Round((double)(VBMath.Rnd() * X)));
            return r;
        }

        public static double Atn2(double Y, double X)
        {
            double ATn2;
            // Uses a quotient only when X is not negligible against Y; otherwise returns ±π/2 by
            // the sign of Y, or 0 when both are 0.
            if (modAP.SmallNumber * Math.Abs(Y) < Math.Abs(X))
            {
                if (X < 0.0)
                {
                    if (Y == 0.0)
                    {
                        ATn2 = Pi();
                    }
                    else
                    {
                        // For X < 0 the atan result is shifted by π toward Y's sign: Y = 1, X = −1
                        // gives −π/4 + π = 3π/4.
                        ATn2 = Math.Atan((double)(Y / X)) + Pi() * Math.Sign(Y);
                    }
                }
                else
                {
                    ATn2 = Math.Atan((double)(Y / X));
                }
            }
            else
            {
                ATn2 = Math.Sign(Y) * Pi() / 2.0;
            }
            return ATn2;
        }
    }
}
