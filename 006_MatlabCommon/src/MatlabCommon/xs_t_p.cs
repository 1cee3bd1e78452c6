namespace MatlabCommon
{
	static public class xs_t_p
	{
        /// <summary>
        /// Returns 0.622*pds/(p - pds). When pds exceeds p, the denominator would be negative, so
        /// the fixed value 20 is returned instead.
        /// </summary>
        static public double Fkt(double t, double p)
        {
            double xs;
            double pds = pds_t.Fkt(t).pds_tx;

            if (pds > p)
            {
                xs = 20;
            }
            else
            {
                xs = 0.622 * pds / (p - pds);
            }

            return xs;
        }
    }
}
