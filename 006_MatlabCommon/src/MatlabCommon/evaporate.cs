/*
 * Adds up to wmass of water at constant enthalpy in 10 bounded steps, returning the final state,
 * the water added, the water left over as xnotadd, and ff.
 */
using System;

namespace MatlabCommon
{
    /// <summary>
    /// [T, x, xadd, xnotadd, ff] = evaporate(T,x,p,wmass)
    /// </summary>
    public static class evaporate
    {
        public struct Res
        {
            public double T;
            public double x;
            public double xadd;
            public double xnotadd;
            public double ff;
        }

        public static Res Fkt(double T, double x, double p, double wmass)
        {
            double h;

            double xadd = 0;
            double xs;

            double xnow;
            double tnow;
            double d;

            Res ret;

            phi_t_x_p.Fkt(T, x, p);

            tnow = T;
            xnow = x;
            h = h_t_x_p.Fkt(tnow, xnow, p).h;

            for (int iii = 1; iii <= 10; iii++)
            {
                xs = xs_t_p.Fkt(tnow, p);

                // Each step takes the smaller of 15% of wmass and a quarter of the gap to xs at
                // the current tnow; above xs, that gap is negative and removes water.
                d = Math.Min(wmass * 0.15, (xs - xnow) * 0.25);
                // Keeps the total from exceeding wmass. For example, with wmass=0.002 and a large
                // gap, six steps of 0.0003 give 0.0018, the seventh is cut to 0.0002, and later
                // steps add 0.
                if (xadd + d > wmass)
                {
                    d = wmass - xadd;
                }

                xnow = xnow + d;
                tnow = t_h_x_p.Fkt(h, xnow, p);

                xadd = xadd + d;

            }

            ret.T = tnow;
            ret.x = xnow;
            ret.xadd = xadd;
            ret.xnotadd = wmass - xadd;
            ret.ff = phi_t_x_p.Fkt(tnow, xnow, p);

            return ret;
        }
    }
}
