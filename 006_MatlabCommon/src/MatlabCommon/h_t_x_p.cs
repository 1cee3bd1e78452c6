/*
 * Computes enthalpy with cp fixed at 1.006. Water beyond xs_t_p is left out of the vapour term and
 * returned as xliquid.
 */
namespace MatlabCommon
{
    public static class h_t_x_p
    {
        public struct Res
        {
            public double h;
            public double xliquid;
        }

        public static Res Fkt(double t, double x, double p)
        {
            Res ret;
            double xs = xs_t_p.Fkt(t, p); 

            double cp = 1.006;

            // For example, x=0.02 with xs=0.015 uses 0.015 in h and reports xliquid=0.005.
            if (x > xs)
            {
                ret.h = t * cp + xs * (hv_t.Fkt(0) + 1.86 * t);
                ret.xliquid = x - xs;
            }
            else
            {
                ret.h = t * cp + x * (hv_t.Fkt(0) + 1.86 * t);
                ret.xliquid = 0;
            }

            return ret;
        }
    }
}
