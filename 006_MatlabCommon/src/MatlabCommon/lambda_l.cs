/*
 * Evaluates a quartic in t plus a quadratic in 1000*x, then divides the sum by 1000.
 */
using System;

namespace MatlabCommon
{
    public static class lambda_l
    {
        public static double Fkt(double t, double x)
        {
            double x_ = x * 1000;

            return (24.54 + 0.07531 * t - 4.07423E-05 * Math.Pow(t, 2) + 1.78434E-07 * Math.Pow(t, 3)
                - 3.1E-10 * Math.Pow(t, 4) + 0.04 * x_ - 1.4E-05 * Math.Pow(x_, 2)) / 1000;

        }

    }
}
