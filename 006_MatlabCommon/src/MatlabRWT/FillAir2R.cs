/*
 * Computes the outlet states of a cold and a warm stream, whose indices are passed in. Pressures
 * drop by dp_KL and dp_WL, and mass flows carry over unchanged. The cold stream gains the heat
 * that raises it by RWZ percent of the temperature gap. Moisture moves from warm to cold, capped
 * at what the cold outlet can hold at saturation, and any excess is stored as condensate. Outlet
 * temperature, relative humidity, density, volume flow and velocity then follow from the new
 * enthalpy, humidity ratio and pressure. eps_KL and typrot take no part in the calculation.
 */
using System;
using MatlabCommon;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabRWT
{
    // Function [airout]=FillAir2R(airin,kaltindex,warmindex,eps_KL,eps_WL,RWZ,dp_KL,dp_WL,kdP,typrot)
    public static class FillAir2R
    {
        public static AIR Fkt(
            AIR airfull,
            int kaltindex,
            int warmindex,
            double eps_KL,
            double eps_WL,
            double RWZ,
            double dp_KL,
            double dp_WL,
            double kdP,
            double typrot)
        {
            AIR result = airfull.Clone();

            result.p[warmindex + 1] = result.p[warmindex] - dp_WL;
            result.mdot[warmindex + 1] = result.mdot[warmindex];

            result.p[kaltindex + 1] = result.p[kaltindex] - dp_KL;
            result.mdot[kaltindex + 1] = result.mdot[kaltindex];
            // Condensate is cleared first, so it stays 0 unless the cap below triggers.
            result.xliquid.SetValues(new double[4]);

            // Example: cold 0, warm 20 and RWZ 75 give a target of 15.
            double targetTemperature = result.T[kaltindex] + RWZ / 100.0 * (result.T[warmindex] - result.T[kaltindex]);
            double heatFlow = result.mdot[kaltindex] * (targetTemperature - result.T[kaltindex]);

            double coldOutletTemperature = t_h_x_pR.Fkt(result.h[kaltindex] + heatFlow / result.mdot[kaltindex], result.x[kaltindex], result.p[kaltindex]);

            // pw is the saturation humidity ratio of the cold stream at its outlet temperature,
            // and it bounds the cold outlet humidity.
            double pw = xs_t_p.Fkt(coldOutletTemperature, result.p[kaltindex]);

            // Moisture flow is the warm mass flow times eps_WL times kdP, over 100.
            double moistureFlow = result.mdot[warmindex] * eps_WL * kdP / 100.0;
            double targetHumidity = moistureFlow / result.mdot[kaltindex] + result.x[kaltindex];
            double coldOutletHumidity = Math.Min(pw, targetHumidity);
            double maxMoistureFlow = result.mdot[kaltindex] * (coldOutletHumidity - result.x[kaltindex]);

            // This caps moisture transfer at what the cold stream can hold; the excess is stored
            // as condensate before the flow is capped.
            if (moistureFlow > maxMoistureFlow)
            {
                // Example: a moisture flow of 0.004 against a cap of 0.003 stores 0.001, divided
                // by mdot[1].
                result.xliquid[2] = (moistureFlow - maxMoistureFlow) / result.mdot[1];
                moistureFlow = maxMoistureFlow;
                targetHumidity = moistureFlow / result.mdot[kaltindex] + result.x[kaltindex];
                coldOutletHumidity = Math.Min(pw, targetHumidity);
            }

                result.x[warmindex + 1] = result.x[warmindex] - moistureFlow / result.mdot[warmindex];
                // The warm stream loses the sensible heat plus the latent heat of the moved
                // moisture, using hv_t at the warm inlet temperature.
                result.h[warmindex + 1] = result.h[warmindex] - (heatFlow + moistureFlow * hv_t.Fkt(result.T[warmindex])) / result.mdot[warmindex];
                result.T[warmindex + 1] = t_h_x_pR.Fkt(result.h[warmindex + 1], result.x[warmindex + 1], result.p[warmindex + 1]);

                result.rF[warmindex + 1] = phi_t_x_p.Fkt(result.T[warmindex + 1], result.x[warmindex + 1], result.p[warmindex + 1]);
                result.rho[warmindex + 1] = rho.Fkt(result.T[warmindex + 1], result.x[warmindex + 1], result.p[warmindex + 1]);

                result.Vdot[warmindex + 1] = result.mdot[warmindex + 1] / result.rho[warmindex + 1];
                // Mass flow is conserved through the same area, so velocity scales with the
                // density ratio; for example, 2 at density 1.2 becomes about 2.087 at 1.15.
                result.v[warmindex + 1] = result.v[warmindex] * result.rho[warmindex] / result.rho[warmindex + 1];


                result.x[kaltindex + 1] = coldOutletHumidity;
                // The cold stream gains the same sensible heat plus maxMoistureFlow times hv_t at
                // the cold inlet temperature.
                result.h[kaltindex + 1] = result.h[kaltindex] + (heatFlow + maxMoistureFlow * hv_t.Fkt(result.T[kaltindex])) / result.mdot[kaltindex];
                result.T[kaltindex + 1] = t_h_x_pR.Fkt(result.h[kaltindex + 1], result.x[kaltindex + 1], result.p[kaltindex + 1]);

                result.rF[kaltindex + 1] = phi_t_x_p.Fkt(result.T[kaltindex + 1], result.x[kaltindex + 1], result.p[kaltindex + 1]);
                result.rho[kaltindex + 1] = rho.Fkt(result.T[kaltindex + 1], result.x[kaltindex + 1], result.p[kaltindex + 1]);

                result.Vdot[kaltindex + 1] = result.mdot[kaltindex + 1] / result.rho[kaltindex + 1];

                result.v[kaltindex + 1] = result.v[kaltindex] * result.rho[kaltindex] / result.rho[kaltindex + 1];

            return result;
        }
    }
}
