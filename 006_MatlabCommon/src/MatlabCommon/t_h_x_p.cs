namespace MatlabCommon
{
    /// <summary>
    /// Umrechnung der Enthalpie in die Temperatur
    /// (x, p sind Zustandsbeschreibende Größen)
    /// zugehörige function: [t] = t_h_x_p(h,x,p)
    /// </summary>
    public static class t_h_x_p
    {
        /// <summary>
        /// Inverts the enthalpy formula of h_t_x_p for t; p is not used.
        /// </summary>
        public static double Fkt(double h, double x, double p)
        {
            double t_target = (h - x * hv_t.Fkt(0)) / (1.006 + 1.86 * x);

            return t_target;
        }
    }
    
}
