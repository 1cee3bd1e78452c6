/*
 * Looks up a hub plate size from the diameter. Sectorized wheels (any nonzero flag) and
 * non-sectorized wheels have separate half-open bands, and diameters outside every band give 0.
 */
namespace MatlabRWT
{
    // Function [b]=Hubplatesize(d,zweisegmentig)
    public static class Hubplatesize
    {
        public static double Fkt(double diameter, double sectorized)
        {
            double result;
            // Only an exact 0.0 selects the non-sectorized table.
            if (sectorized == 0.0)
            {
                // Each band includes its lower bound and excludes its upper bound, so 1300 gives
                // 180 and 1299.9 gives 110.
                if ((diameter >= 300.0) && (diameter < 1300.0))
                {
                    result = 110.0;
                }
                else if ((diameter >= 1300.0) && (diameter < 1900.0))
                {
                    result = 180.0;
                }
                else if ((diameter >= 1900.0) && (diameter < 2630.0))
                {
                    result = 230.0;
                }
                else
                {
                    // Below 300 or from 2630 up, 0 is returned, so FreeArea then subtracts no hub
                    // area.
                    result = 0.0;
                }
            }
            else if ((diameter >= 950.0) && (diameter < 1700.0))
            {
                result = 330.0;
            }
            else if ((diameter >= 1700.0) && (diameter < 2150.0))
            {
                result = 330.0;
            }
            else if ((diameter >= 2150.0) && (diameter < 2700.0))
            {
                result = 430.0;
            }
            else if ((diameter >= 2700.0) && (diameter < 3000.0))
            {
                result = 430.0;
            }
            else if ((diameter >= 3000.0) && (diameter < 3500.0))
            {
                result = 530.0;
            }
            else if ((diameter >= 3500.0) && (diameter < 5030.0))
            {
                result = 580.0;
            }
            else
            {
                result = 0.0;
            }

            return result;
        }
    }
}
