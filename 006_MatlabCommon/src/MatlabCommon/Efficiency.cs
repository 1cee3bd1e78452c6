using System;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabCommon
{
    // Function [eff] = Efficiency(air, dp, rwz)
    public static class Efficiency
    {
        public struct Res
        {
            public double Effizienzzahl;
            public double Klasse;
            public double ERP16;
            public double ERP18;
            public double Total_Efficiency;
            public double Temperature_Effectiveness;
            public double Latent_Effectiveness;
            public double Total_Effectiveness;
            public double Temperature_Effectiveness_dry;
        }

        /// <summary>
        /// Rates an exchanger from its four air states (1/2 supply in/out, 3/4 exhaust in/out), its
        /// pressure drop dp in Pa and its temperature efficiency rwz as a fraction. The
        /// effectiveness values are fractions, Effizienzzahl is in percent, Klasse is 1 (H1) to 5
        /// (H5), and ERP16/ERP18 are 1 when the ErP minimum efficiency of 2016 or 2018 is met.
        /// </summary>
        public static Res Fkt(AIR air, double dp, double rwz)
        {
            Res ret;

            // Effectiveness = supply side change over the largest possible change, weighted by the
            // smaller stream; differences below 1e-6 give zero.
            double mdotMin = Math.Min(air.mdot[1], air.mdot[3]);
            double capacitySupply = air.mdot[1] * (1.006 + 1.86 * air.x[1]);
            double capacityExhaust = air.mdot[3] * (1.006 + 1.86 * air.x[3]);
            double dT = air.T[3] - air.T[1];
            double dx = air.x[3] - air.x[1];
            double dh = air.h[3] - air.h[1];

            ret.Temperature_Effectiveness = Math.Abs(dT) < 1e-06 ? 0.0 :
                capacitySupply * (air.T[2] - air.T[1]) / (Math.Min(capacitySupply, capacityExhaust) * dT);
            ret.Temperature_Effectiveness_dry = Math.Abs(dT) < 1e-06 ? 0.0 :
                air.mdot[1] * (air.T[2] - air.T[1]) / (mdotMin * dT);
            ret.Latent_Effectiveness = Math.Abs(dx) < 1e-06 ? 0.0 :
                air.mdot[1] * (air.x[2] - air.x[1]) / (mdotMin * dx);
            ret.Total_Effectiveness = Math.Abs(dh) < 1e-06 ? 0.0 :
                air.mdot[1] * (air.h[2] - air.h[1]) / (mdotMin * dh);
            ret.Total_Efficiency = Math.Abs(dh) < 1e-06 ? 0.0 : (air.h[2] - air.h[1]) / dh;

            // Energy efficiency as the rotor rating grades it: the temperature efficiency (capped
            // at 87 %) less the share of recovered heat spent on fan power. Recovered heat at the
            // rating difference of 20 K (25 / 5 °C, mean 15 °C); fan power is volume flow times
            // pressure drop over a fan efficiency of 0.6 for both streams.
            double energyEfficiency = Math.Min(rwz * 100.0, 87.0);
            double heatRecovery = rwz * air.mdot[1] * cp_t.Fkt(15.0) * 20.0;
            double fanPower = (air.Vdot[1] * dp + air.Vdot[3] * dp) / 0.6;
            ret.Effizienzzahl = energyEfficiency * (1.0 - fanPower / heatRecovery);

            if (ret.Effizienzzahl >= 74.0)
            {
                ret.Klasse = 1.0;
            }
            else if (ret.Effizienzzahl >= 70.0)
            {
                ret.Klasse = 2.0;
            }
            else if (ret.Effizienzzahl >= 65.0)
            {
                ret.Klasse = 3.0;
            }
            else if (ret.Effizienzzahl >= 60.0)
            {
                ret.Klasse = 4.0;
            }
            else
            {
                ret.Klasse = 5.0;
            }

            // ErP (EU 1253/2014) minimum thermal efficiency of a heat recovery system other than a
            // run-around coil: 67 % from 2016, 73 % from 2018.
            ret.ERP16 = rwz * 100.0 >= 67.0 ? 1.0 : 0.0;
            ret.ERP18 = rwz * 100.0 >= 73.0 ? 1.0 : 0.0;

            return ret;
        }
    }
}
