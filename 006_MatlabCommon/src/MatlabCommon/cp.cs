/*
 * Evaluates a closed formula in t; although marked obsolete, it is still called by h_t_x, hs_t_p
 * and t_h_x_pR.
 */
using System;

namespace MatlabCommon
{
    public static class cp
    {
        [Obsolete("cp is deprecated, use cp_t instead (but CHECK the code then !!!)")]
        public static double Fkt(double t)
        {
            return 1.00320 + Math.Pow(Math.Pow(1424 / (100 + t), 1.40) + 1.940, -2);
        }
    }
}
