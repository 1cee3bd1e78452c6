/*
 * Evaluates a fixed linear correlation in T and phi, with phi first scaled by 100.
 */
namespace MatlabCommon
{
    public static class Feuchtkugel_t_phi
    {
        public static double Fkt(double T, double phi)
        {

            double T_ = T;
            // phi arrives as a fraction: for T=20 and phi=0.5, phi_ is 50 and the result is
            // -5.809+2.9+13.94+3.0 = 14.031.
            double phi_ = 100 * phi;

            //% konstante Korrelation:

            return -5.809 + 0.058 * phi_ + 0.697 * T_ + 0.003 * phi_ * T_;
        }
    }
}
