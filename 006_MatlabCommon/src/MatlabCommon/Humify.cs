/*
 * Raises x toward phi_target times xs_t_p at the starting T while holding enthalpy fixed, and
 * returns the final T, x, total added water and phi.
 */
namespace MatlabCommon
{
    /// <summary>
    /// [T, x, xadd, ff] 
    /// = humify(T,x,p, phi_target)
    /// </summary>
    public static class Humify
    {
        public struct Res
        {
            public double T;
            public double x;
            public double xadd;
            public double ff;
        }

        public static Res Fkt(double T, double x, double p, double phi_target)
        {
            double ff_ = phi_t_x_p.Fkt(T, x, p);
            double xadd = 0;
            double d;

            double xnow = x;
            double tnow = T;

            // h is computed once and reused, so every new x is paired with the temperature that
            // keeps this enthalpy.
            h_t_x_p.Res h = h_t_x_p.Fkt(tnow, xnow, p);

            for (int iii = 1; iii <= 15; iii++)
            {
                // The target uses the starting T, not tnow, so it stays fixed. Each step closes a
                // quarter of the remaining gap, leaving (3/4)^15, about 1.3%, after 15 steps. If x
                // starts above the target, d and xadd are negative.
                d = (phi_target * xs_t_p.Fkt(T, p) - xnow) / 4;
                xnow = xnow + d;
                tnow = t_h_x_p.Fkt(h.h, xnow, p);
                ff_ = phi_t_x_p.Fkt(tnow, xnow, p);

                xadd = xadd + d;
            }

            Res ret;
            ret.T = tnow;
            ret.x = xnow;
            ret.xadd = xadd;

            ret.ff = ff_;

            return ret;
        }
    }
}
