/*
 * Moves T toward T_target by repeatedly adding or removing water through evaporate_simple,
 * accumulating the amount moved in xadd.
 */
using System;

namespace MatlabCommon
{
    /// <summary>
    /// function [T, x, xadd, xnotadd, ff] = changestate(T,x,p,T_target)
    /// </summary>
    public static class changestate
    {
        public struct Res
        {
            public double T;
            public double x;
            public double xadd;
            public double xnotadd;
            public double ff;
        }

        public static Res Fkt(double T, double x, double p, double T_target)
        {
            Res ret = new Res();
            ret.T = T;
            ret.x = x;
            ret.xadd = 0;
            double wmass;
            int count = 0;
            ret.ff = phi_t_x_p.Fkt(T, x, p);
            // count runs from 0 to 10, so there are at most 11 passes. If T is already within
            // 0.001 of T_target, the inputs are returned with only ff computed.
            while (Math.Abs(ret.T - T_target) > 0.001 && count <= 10)
            {
                // The temperature gap is divided by hv_t at the current T. A T above T_target
                // gives a positive wmass, which adds water; a T below it removes water.
                wmass = (ret.T - T_target) / hv_t.Fkt(ret.T);

                evaporate_simple.Res e = evaporate_simple.Fkt(ret.T, ret.x, p, wmass);
                ret.T = e.T;
                ret.x = e.x;
                ret.xadd = ret.xadd + e.xadd;
                ret.xnotadd = e.xnotadd;
                ret.ff = e.ff;

                count++;
            }
            // xnotadd is reported as 0 whatever evaporate_simple returned.
            ret.xnotadd = 0;
            return ret;
        }
    }
}
