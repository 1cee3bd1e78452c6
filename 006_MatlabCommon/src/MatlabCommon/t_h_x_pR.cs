namespace MatlabCommon
{
    /// <summary>
    /// Umrechnung der Enthalpie in die Temperatur mit einem Korrekturschritt
    /// der Stoffwerte ausgehend von 10 °C
    /// </summary>
    public static class t_h_x_pR
    {
        /// <summary>
        /// Makes a first guess with cp at 10 °C, then recomputes once with cp at that guess; the latent
        /// heat is taken at 0 °C, as h_t_x_p and h_t_x form the enthalpy.
        /// </summary>
        public static double Fkt(double h, double x, double p)
        {
            double T1 = (h - hv_t.Fkt(0) * x) / (cp.Fkt(10) + 1.86 * x);

            return (h - hv_t.Fkt(0) * x) / (cp.Fkt(T1) + 1.86 * x);
        }
    }
}
