/*
 * Inverts each branch of pds_t; the threshold 611.2 is the value of its lower branch at t=0.
 */
using System;

namespace MatlabCommon
{
	public static class t_pds
	{
		public static double Fkt(double pds)
		{
            if (pds < 611.2)
            {
                return 148.6 * ((Math.Pow(pds / 611.2, 1 / 12.2)) - 1);
            }
            else
            {
                return -4065 / (Math.Log(pds) - 23.62) - 236.27;
            }

		}		
	}
}
