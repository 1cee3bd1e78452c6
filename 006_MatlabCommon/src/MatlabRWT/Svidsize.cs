/*
 * Returns a border width that FreeArea subtracts twice from the diameter. Non-sectorized wheels in
 * 300–2630 give 4, sectorized wheels in 950–5030 give 3, and any other diameter gives 0.
 */
namespace MatlabRWT
{
    public static class Svidsize
    {
        public static double Fkt(double diameter, double sectorized)
        {
            double result;
            // The band limits match Hubplatesize. Within each table every band returns the same
            // value, so only the outer limits change the result.
            if (sectorized == 0.0)
            {
                if ((diameter >= 300.0) && (diameter < 1300.0))
                {
                    result = 4.0;
                }
                else if ((diameter >= 1300.0) && (diameter < 1900.0))
                {
                    result = 4.0;
                }
                else if ((diameter >= 1900.0) && (diameter < 2630.0))
                {
                    result = 4.0;
                }
                else
                {
                    // Out of range gives 0, together with a 0 hub plate, so FreeArea then uses the
                    // whole diameter.
                    result = 0.0;
                }
            }
            else if ((diameter >= 950.0) && (diameter < 1700.0))
            {
                result = 3.0;
            }
            else if ((diameter >= 1700.0) && (diameter < 2150.0))
            {
                result = 3.0;
            }
            else if ((diameter >= 2150.0) && (diameter < 2700.0))
            {
                result = 3.0;
            }
            else if ((diameter >= 2700.0) && (diameter < 3000.0))
            {
                result = 3.0;
            }
            else if ((diameter >= 3000.0) && (diameter < 3500.0))
            {
                result = 3.0;
            }
            else if ((diameter >= 3500.0) && (diameter < 5030.0))
            {
                result = 3.0;
            }
            else
            {
                result = 0.0;
            }

            return result;
        }
    }
}
