/*
 * Checks the energy balance of an exchanger and returns a supply ratio that fits it. The two
 * temperature ratios set the outlet temperatures at indices 4 and 2 from the inlet temperatures at
 * 1 and 3. The heat of each stream is then compared. If they differ by more than 2.5 % of the
 * exhaust heat, the stream 2 temperature is solved at constant relative humidity until its
 * enthalpy balances the exhaust heat. Only RWZFL is returned.
 */
using System;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabCommon
{
    // Function [RWZFL1F]=FRWZ_EBalance(airin, RWZZL, RWZFL)
    public static class FRWZ_EBalance
    {
        public struct Res
        {
            public double RWZFL;
        }

        public static FRWZ_EBalance.Res Fkt(AIR airIn, double RWZZLIn, double RWZFLIn)
        {
            AIR result = airIn.Clone();
            double rwzZL = RWZZLIn;
            double rwzFL = RWZFLIn;
            // Example: T1 = 30, T3 = 20, RWZZL = 0.7 and RWZFL = 0.6 give T4 = 27 and T2 = 24.
            result.T[4] = result.T[3] + rwzZL * (result.T[1] - result.T[3]);
            result.T[2] = result.T[1] - rwzFL * (result.T[1] - result.T[3]);
            result.x[4] = result.x[3];

            double h1 = h_t_x_p.Fkt(result.T[1], result.x[1], result.p[1]).h;
            double h2 = h_t_x_p.Fkt(result.T[2], result.x[2], result.p[1]).h;
            double h3 = h_t_x_p.Fkt(result.T[3], result.x[3], result.p[3]).h;

            double h4 = h_t_x_p.Fkt(result.T[4], result.x[4], result.p[3]).h;
            double exhaustHeat = result.mdot[3] * (h4 - h3);
            double supplyHeat = result.mdot[1] * (h1 - h2);
            Res result2;
            // When both heats are 0, the quotient is NaN and compares false, so the input ratio is
            // returned unchanged.
            if (Math.Abs(exhaustHeat - supplyHeat) / Math.Abs(exhaustHeat) > 0.025)
            {
                double phi = phi_t_x_p.Fkt(result.T[2], result.x[2], result.p[1]);
                double targetEnthalpy = h1 - exhaustHeat / result.mdot[1];
                double temperature = result.T[2];
                double humidity = result.x[2];
                double enthalpy = h2;
                double enthalpyDifference = enthalpy - targetEnthalpy;
                while (Math.Abs(enthalpy - targetEnthalpy) > 0.001)
                {
                    enthalpyDifference = enthalpy - targetEnthalpy;
                    // This is a half-size step: the enthalpy error times 1000 over cp_t (itself
                    // scaled by 1000) estimates the temperature error. Humidity then follows the
                    // relative humidity phi at the new temperature.
                    temperature -= 0.5 * enthalpyDifference * 1000.0 / cp_t.Fkt(temperature);
                    humidity = phi * xs_t_p.Fkt(temperature, result.p[1]);
                    enthalpy = h_t_x_p.Fkt(temperature, humidity, result.p[1]).h;
                }
                // Example: with T1 = 30, T3 = 20 and a solved temperature of 25, RWZFL becomes
                // 0.5.
                rwzFL = (result.T[1] - temperature) / (result.T[1] - result.T[3]);
                result.x[2] = humidity;
                result.T[2] = temperature;
            }
            result2.RWZFL = rwzFL;
            return result2;
        }
    }
}
