using System;

namespace MatlabCommon
{
    /// <summary>
    /// Berechnet die Enthalpie gesättigter Luft
    /// Function [hs] = hs_t_p(t,p)
    /// </summary>
    static public class hs_t_p
    {
        /// <summary>
        /// Enthalpy of saturated air, switching the vapour pressure formula at 0 °C.
        /// </summary>
        public static double Fkt(double t, double p)
        {
            double pds;

            //Wenn die unter dieser Temperatur liegt, ist Eis
            if (t < 0d)
            {
                pds = 611.2 * Math.Pow((1 + t / 148.6), 12.2); //Pargurelojahren
            }
            else
            {
                pds = Math.Exp(23.62 - (4065 / (t + 236.27))); // 5.Gleichung in wasserdampfpkt.pdf Anlage
            }

            // Becomes negative or infinite when pds reaches p.
            double xs = 0.622 * pds / (p - pds); //6.Gleichung in Anlage wasserdampfpkt.pdf

            double hs = t * cp.Fkt(t) + //Teil1
                        xs * (hv_t.Fkt(0) + 1.86 * t); //Teil2

            return hs;
        }
    }
}
