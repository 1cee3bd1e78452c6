/*
 * Returns a temperature-dependent specific heat, clamping inputs below −50 and scaling the result
 * by 1000.
 */
using System;

namespace MatlabCommon
{
    public static class cp_t
    {
        public static double Fkt(double t)
        {
            return (1.0032 + Math.Pow(Math.Pow(1424.0 / (100.0 + Math.Max(-50.0, t)), 1.4) + 1.94, -2.0)) * 1000.0;
        }
    }
}
