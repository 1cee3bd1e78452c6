/*
 * Computes tp from t and phi with a closed formula in A and B. For phi=1 the log terms vanish and
 * tp equals t; phi must be above 0 for a finite result.
 */
using System;

namespace MatlabCommon
{
    public static class Taupunkt_t_phi
    {
        public struct Res
        {
            public double tp;
        }

        public static Res Fkt(double t, double phi)
        {
            double A = 17.5043;
            double B = 241.2;
            Res r1;
            r1.tp =  (B * (A * t / (B + t) + Math.Log(phi))) / (A * B / (B + t) - Math.Log(phi));
            return r1;
        }
    }
}
