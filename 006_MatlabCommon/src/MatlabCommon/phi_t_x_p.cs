/*
 * Computes p*x/(0.622+x)/pds at t; results above 1 are returned as 1, and there is no lower clamp.
 */
namespace MatlabCommon
{
    public static class phi_t_x_p
    {
        public static double Fkt(double t, double x, double p)
        {
            double pds = pds_t.Fkt(t).pds_tx;
            double phi = p * x / (0.622 + x) / pds;

            if (phi > 1)
            {
                phi = 1.0;
            }
            return phi;
        }
    }
}
