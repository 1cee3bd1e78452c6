/*
 * Evaluates a closed formula in t; Math.Max clamps negative t to 0 inside the fractional power,
 * which keeps it real.
 */
using System;

namespace MatlabCommon
{
	static public class hv_t
	{
        static public double Fkt(double t)
        {
            return 2500.9 / (1 + ((0.2281 + Math.Pow(Math.Max(0, t) / 4000, 1.15)) * Math.Tan(t / 238.1)));
        }
    }
}
