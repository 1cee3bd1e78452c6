namespace MatlabCommon
{
    // Function [rho] = rho_t_rF_p(t, rF, p)
    /// <summary>
    /// Dichte in Abhängigkeit von Relative Feuchte, Temperatur und Druck
    /// </summary>
    public static class rho_t_rF_p
    {
        public struct Res
        {
            public double _t;
        }

        /// <summary>
        /// Ideal-gas mixture density, with molar masses in kg/kmol and R in J/(kmol K); p in Pa
        /// gives kg/m³.
        /// </summary>
        public static double Fkt(double t, double rF, double p)
        {
            double molarMassWater = 18.0;
            double molarMassAir = 28.96;
            double gasConstant = 8314.472;
            double partialPressure = rF * pds_t.Fkt(t).pds_tx;
            // Water vapour and dry air are weighted by their own partial pressures.
            return 1.0 / (gasConstant * (273.15 + t)) * (molarMassWater * partialPressure + molarMassAir * (p - partialPressure));
        }
    }
}
