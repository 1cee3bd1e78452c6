/*
 * Adds all of wmass to x in one step at constant enthalpy and recomputes T and ff. There is no
 * saturation limit, so xnotadd is always 0.
 */
namespace MatlabCommon
{
    /// <summary>
    /// [T, x, xadd, xnotadd, ff] = evaporate_simple(T,x,p,wmass)
    /// </summary>
    public static class evaporate_simple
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
            double h = h_t_x_p.Fkt(T, x, p).h;

            Res ret;
            ret.x = x + wmass;
            ret.T = t_h_x_p.Fkt(h, ret.x, p);
            ret.xadd = wmass;
            ret.xnotadd = 0;
            ret.ff = phi_t_x_p.Fkt(ret.T, ret.x, p);

            return ret;
        }
    }
}
