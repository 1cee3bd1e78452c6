/*
 * Looks up a hub size from the diameter, with separate half-open bands for non-sectorized wheels
 * (flag exactly 0) and sectorized wheels; any other diameter gives 0.
 */
namespace MatlabRWT
{
    // Function [RW]=Hubsize(d,zweisegmentig)
    public static class Hubsize
    {
        public static double Fkt(double diameter, double sectorized)
        {
            double result;
            if (sectorized == 0.0)
            {


                // The band limits match Hubplatesize. Each value here is 20 less than the
                // Hubplatesize value for the same band (90 against 110).
                if ((diameter >= 300.0) && (diameter < 1300.0))
                {
                    result = 90.0;
                }
                else if ((diameter >= 1300.0) && (diameter < 1900.0))
                {
                    result = 160.0;
                }
                else if ((diameter >= 1900.0) && (diameter < 2630.0))
                {
                    result = 210.0;
                }
                else
                {
                    result = 0.0;
                }
            }
            else if ((diameter >= 950.0) && (diameter < 1700.0))
            {
                result = 300.0;
            }
            else if ((diameter >= 1700.0) && (diameter < 2150.0))
            {
                result = 300.0;
            }
            else if ((diameter >= 2150.0) && (diameter < 2700.0))
            {
                result = 400.0;
            }
            else if ((diameter >= 2700.0) && (diameter < 3000.0))
            {
                result = 400.0;
            }
            else if ((diameter >= 3000.0) && (diameter < 3500.0))
            {
                result = 500.0;
            }
            else if ((diameter >= 3500.0) && (diameter < 5030.0))
            {
                result = 550.0;
            }
            else
            {
                result = 0.0;
            }

            return result;
        }
    }
}
