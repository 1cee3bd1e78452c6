namespace MatlabCommon
{
    /// <summary>
    /// %rho Dichte von feuchter Luft
    /// % function     rho = rho(t,x,p)
    /// </summary>
    public static class rho
    {
        public struct Res
        {
            //% _t Temperatur
            public double _t;
        }

        /// <summary>
        /// Density of humid air from the ideal gas law with the partial pressures of vapour and dry
        /// air.
        /// </summary>
        public static double Fkt(double t, double x, double p)
        {
            double MM2 = 18;					//% Molmasse Wasser (g/mol)
            double MM1 = 28.96;					//% Molmasse trockene Luft (g/mol)
            double Rm = 8314.472;				//% universelle Gaskonstante J/mol.K;
            // Since phi is clipped at 1, pw never exceeds saturation, even for supersaturated x.
            double pw = phi_t_x_p.Fkt(t, x, p) * pds_t.Fkt(t).pds_tx;  //% Partialdruck des Wasserdampfes

            double ret = 1.0 / (Rm * (273.15 + t)) * (MM2 * pw + MM1 * (p - pw));
            return ret;
        }
    }
}
