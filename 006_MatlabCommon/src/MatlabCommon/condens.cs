using System;

namespace MatlabCommon
{
    /// <summary>
    /// % Berechnet, ob Kondensat anface
    /// % function cond=condens(T_Target, x, p)
    /// </summary>
    public static class condens
    {
        /// <summary>
        /// Returns the water above saturation at T_Target, or 0 when the air is not saturated.
        /// </summary>
        public static double Fkt(double T_Target, double x, double p)
        {
            double temp = xs_t_p.Fkt(T_Target, p);
            return System.Math.Max(x - temp, 0.0);
        }
    }
}
