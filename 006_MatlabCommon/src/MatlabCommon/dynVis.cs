/*
 * Evaluates a cubic in t plus a quadratic in 1000*x, then divides the sum by 1E+06.
 */
using System;

namespace MatlabCommon
{
    public static class dynVis
    {
        public static double Fkt(double t, double x)
        {
            double x_ = x * 1000.0;

            return (17.07 + 0.0457 * t - 7.243E-06 * Math.Pow(t, 2) - 2.914E-08 * Math.Pow(t, 3)
                - 0.017 * x_ + 2.1E-05 * Math.Pow(x_, 2)) / 1E+06;
        }
    }
}
