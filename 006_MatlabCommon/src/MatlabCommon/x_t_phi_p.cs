/*
 * Forms pw = phi*pds(t) and returns 0.622*pw/(p - pw). With phi=1 this matches xs_t_p, but without
 * its pds > p branch.
 */
namespace MatlabCommon
{
    public static class x_t_phi_p
    {
        static public double Fkt(double t, double phi, double p)
        {
            double pds_tx = pds_t.Fkt(t).pds_tx;
            double pw = pds_tx * phi;
            return 0.622* pw / (p - pw);
           
        }
    
    }
}
