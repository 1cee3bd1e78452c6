/*
 * Fills in the inlet states of streams 3 and 1 from their temperature, relative humidity and
 * pressure. It derives humidity ratio, density, volume flow, velocity over A_Inflow and enthalpy,
 * and copies each inlet mass flow to the next index.
 */
using MatlabCommon;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabRWT
{
    // Function [airout]=FillAir1R(airin,A_Inflow)
    public static class FillAir1R
    {
        public static AIR Fkt(AIR airIn, double A_Inflow)
        {
            AIR result = airIn.Clone();

            /* Отработанный воздух */
            // Exhaust supply
            int index = 3;
            // x is computed first because the density and enthalpy calls below take it as input.
            result.x[index] = x_t_phi_p.Fkt(result.T[index], result.rF[index], result.p[index]);
            result.rho[index] = rho.Fkt(result.T[index], result.x[index], result.p[index]);
            result.mdot[index + 1] = result.mdot[index];
            result.Vdot[index] = result.mdot[index] / result.rho[index];
            // Velocity is volume flow over A_Inflow; for example, 1.2 over 0.6 gives 2.
            result.v[index] = result.Vdot[index] / A_Inflow;
            result.h[index] = h_t_x_p.Fkt(result.T[index], result.x[index], result.p[index]).h;

            //'OA supply
            index = 1;
            result.x[index] = x_t_phi_p.Fkt(result.T[index], result.rF[index], result.p[index]);
            result.rho[index] = rho.Fkt(result.T[index], result.x[index], result.p[index]);
            result.mdot[index + 1] = result.mdot[index];
            result.Vdot[index] = result.mdot[index] / result.rho[index];
            result.v[index] = result.Vdot[index] / A_Inflow;
            result.h[index] = h_t_x_p.Fkt(result.T[index], result.x[index], result.p[index]).h;

            return result;
        }
    }
}
