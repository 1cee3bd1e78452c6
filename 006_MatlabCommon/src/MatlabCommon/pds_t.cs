/*
 * Returns pds_tx using one formula below 0 and another from 0 upward. At t=0 these give 611.2 and
 * about 611, so the two branches nearly meet.
 */
using System;

namespace MatlabCommon
{
    public static class pds_t
    {
        public struct Res
        {
            public double pds_tx;
        }

        public static Res Fkt(double t)
        {
            Res ret = new Res();

            if (t < 0)
            {
                ret.pds_tx = 611.2 * Math.Pow((1 + t / 148.6), 12.2);
            }
            else
            {
                ret.pds_tx = Math.Exp(23.62 - (4065 / (t + 236.27)));
            }

            return ret;
        }
    }
}
